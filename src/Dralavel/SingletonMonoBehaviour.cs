using UnityEngine;

namespace Dralavel {
    /// <summary>
    /// HyperCasual's singleton, with an Awake that subclasses extend and a place in the scene's
    /// structure.
    /// </summary>
    public class SingletonMonoBehaviour<T> : HyperCasual.SingletonMonoBehaviour<T> where T : MonoBehaviour {
        protected virtual void Awake() {
        }

        protected void SetParent(GameStructure.Type type) {
            transform.SetParent(GameStructure.GetRoot(type));
        }
    }
}
