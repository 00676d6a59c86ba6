using UnityEngine;

namespace Dralavel {
    public class Spawner : MonoBehaviour {
        [SerializeField]
        protected GameObject prefab;

        /// <summary>
        /// Instantiates the prefab under this object.
        /// </summary>
        public GameObject Spawn() {
            return Instantiate(prefab, transform);
        }
    }
}
