using System.Collections;
using UnityEngine;

namespace Dralavel {
    /// <summary>
    /// An effect object that is shown for its duration, then hidden.
    /// </summary>
    public class BaseEffect : MapObject {
        [SerializeField]
        private float duration = 1f;

        public void Play() {
            Show();
            StartCoroutine(HideAfterDuration());
        }

        private IEnumerator HideAfterDuration() {
            yield return new WaitForSeconds(duration);
            Hide();
        }
    }
}
