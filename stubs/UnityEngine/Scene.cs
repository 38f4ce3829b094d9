// Stands in for the Unity engine: the loaded scene and its frame loop.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        // One frame: Start once before a behaviour's first Update, then Update of each live behaviour.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                if (!behaviour.destroyed)
                {
                    behaviour.Call("Update");
                }
            }
        }

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (int frame = Mathf.RoundToInt(seconds / deltaTime); frame > 0; frame--)
            {
                Frame(deltaTime);
            }
        }

        // Takes a built object and its children out of the scene, so that it serves as a prefab.
        public static GameObject Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform)
            {
                Prefab(child.gameObject);
            }
            return prefab;
        }

        // Closes the scene: its objects are destroyed, the last made first.
        public static void Close()
        {
            while (objects.Count > 0)
            {
                Object.Destroy(objects.Last());
            }
        }
    }
}
