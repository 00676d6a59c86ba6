using UnityEngine;

namespace Dralavel {
    /// <summary>
    /// Horizontal pages that a drag scrolls; a drag ends snapped on the nearest page.
    /// </summary>
    public class ScrollSnap : MonoBehaviour {
        [SerializeField]
        private float pageWidth = 1080f;

        private int pageCount;
        private float position;

        public event System.Action OnStartDrag;
        public event System.Action<int> OnFinishSnap;

        public int CurrentPage { get; private set; }

        public void InitPages(int count, int startPage) {
            pageCount = count;
            CurrentPage = startPage;
            position = -startPage * pageWidth;
        }

        public void OnBeginDrag() {
            if (OnStartDrag != null)
                OnStartDrag();
        }

        /// <summary>
        /// A drag to the left (negative) scrolls towards the next page.
        /// </summary>
        public void OnDrag(float deltaX) {
            position += deltaX;
        }

        public void OnEndDrag() {
            CurrentPage = Mathf.Clamp(Mathf.RoundToInt(-position / pageWidth), 0, pageCount - 1);
            position = -CurrentPage * pageWidth;
            if (OnFinishSnap != null)
                OnFinishSnap(CurrentPage);
        }
    }
}
