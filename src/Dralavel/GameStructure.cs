using System.Linq;
using UnityEngine;

namespace Dralavel {
    /// <summary>
    /// A root object of the scene that holds the objects of one kind.
    /// </summary>
    public class GameStructure : MonoBehaviour {
        public enum Type {
            Manager
        }

        [SerializeField]
        private Type type;

        /// <summary>
        /// The scene's root object of the type, made when the scene has none.
        /// </summary>
        public static Transform GetRoot(Type type) {
            var root = FindObjectsOfType<GameStructure>().FirstOrDefault(n => n.type == type);
            if (root == null) {
                root = new GameObject(type.ToString()).AddComponent<GameStructure>();
                root.type = type;
            }
            return root.transform;
        }
    }
}
