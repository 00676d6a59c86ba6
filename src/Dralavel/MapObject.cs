using System.Collections;
using UnityEngine;

namespace Dralavel {
    /// <summary>
    /// An object on the screen that can be shown, hidden and tweened.
    /// </summary>
    public class MapObject : MonoBehaviour {
        public virtual void Show() {
            gameObject.SetActive(true);
        }

        public virtual void Hide() {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Scales from one size to the other and back within the given time.
        /// </summary>
        public void ChangeScale(Vector3 from, Vector3 to, float seconds) {
            StartCoroutine(ThereAndBack(from, to, seconds, v => transform.localScale = v));
        }

        /// <summary>
        /// Moves from one local position to the other and back within the given time.
        /// </summary>
        public void MoveLocalPos(Vector3 from, Vector3 to, float seconds) {
            StartCoroutine(ThereAndBack(from, to, seconds, v => transform.localPosition = v));
        }

        private IEnumerator ThereAndBack(Vector3 from, Vector3 to, float seconds, System.Action<Vector3> apply) {
            float half = seconds / 2f;
            for (float timer = 0f; timer < seconds; timer += Time.deltaTime) {
                apply(Vector3.Lerp(from, to, timer < half ? timer / half : (seconds - timer) / half));
                yield return null;
            }
            apply(from);
        }
    }
}
