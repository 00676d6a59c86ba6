// Stand-in for the Unity engine's player loop: whoever plays the host (the example, the tests)
// steps the frames here. No such class exists in the engine.
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// One frame: advances Time, runs Start before a behaviour's first Update, runs Update, then
        /// advances the coroutines.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = GameObject.all.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b != null))
            {
                behaviour.Call("Update");
            }
            Coroutine.StepAll();
        }

        /// <summary>
        /// Steps frames of 1/60 s until the given game time has passed.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = 0, frames = Mathf.RoundToInt(seconds * 60f); i < frames; i++)
            {
                Step(1f / 60f);
            }
        }

        /// <summary>
        /// Sets a serialized field, as the engine does when it loads a scene or an asset.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            Serialization.SerializedFields(target.GetType()).First(f => f.Name == field).SetValue(target, value);
        }

        /// <summary>
        /// Destroys every object of the scene, as loading an empty scene does.
        /// </summary>
        public static void UnloadScene()
        {
            foreach (var go in GameObject.all.ToList())
            {
                Object.Destroy(go);
            }
            Coroutine.running.Clear();
        }
    }
}
