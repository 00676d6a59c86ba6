// Stand-in for the Unity engine's UI Button. OnPointerClick is the engine's event system
// delivering a tap: it calls onClick while the button is active and interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;

        public UnityEvent onClick { get; } = new UnityEvent();

        public void OnPointerClick()
        {
            if (interactable && gameObject.activeInHierarchy)
            {
                onClick.Invoke();
            }
        }
    }
}
