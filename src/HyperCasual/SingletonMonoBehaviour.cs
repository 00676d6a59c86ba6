/*
 * Gives each MonoBehaviour subclass a lazily found or created scene instance. Instance caches the
 * first T found in the scene, or else adds T to a new GameObject named after the type.
 */
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// シーンに一つの T。なければ T を持つ GameObject を新しく作る。
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        public static bool Exists()
        {
            // Exists never creates an instance.
            return instance != null || FindObjectOfType<T>() != null;
        }
    }
}
