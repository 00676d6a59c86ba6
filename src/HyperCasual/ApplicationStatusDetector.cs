/*
 * A scene singleton that compares the screen's width with its height every frame and raises
 * OnChangeOrientation when the landscape state flips. It also runs actions after a delay through a
 * coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace HyperCasual
{
    /// <summary>
    /// 画面の向きの変化を通知し、指定秒後の処理を実行する。
    /// </summary>
    public class ApplicationStatusDetector : SingletonMonoBehaviour<ApplicationStatusDetector>
    {
        /// <summary>
        /// 縦横が変わった時に、横向きなら true で呼ばれる。
        /// </summary>
        public UnityEvent<bool> OnChangeOrientation = new UnityEvent<bool>();

        /// <summary>
        /// Null until the first Update, so the first frame only records the state and never fires
        /// the event.
        /// </summary>
        bool? wasLandscape;

        public static bool IsOrientationRotatable()
        {
            return Screen.orientation == ScreenOrientation.AutoRotation;
        }

        void Update()
        {
            // A square screen counts as portrait.
            bool isLandscape = Screen.width > Screen.height;
            if (this.wasLandscape.HasValue && this.wasLandscape.Value != isLandscape)
            {
                this.OnChangeOrientation.Invoke(isLandscape);
            }
            this.wasLandscape = isLandscape;
        }

        public void DoAfterSeconds(float seconds, Action action)
        {
            StartCoroutine(WaitAndDo(seconds, action));
        }

        IEnumerator WaitAndDo(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
