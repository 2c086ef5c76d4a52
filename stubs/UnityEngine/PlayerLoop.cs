/*
 * The host's part of the engine stand-in: the scene's live game objects and the frame loop. The
 * host advances a frame with RunFrame, which moves Time and runs Start (once) and Update on each
 * live, enabled MonoBehaviour; ClearScene destroys every scene object that was not kept, as loading
 * a new scene does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<GameObject> kept = new List<GameObject>();

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (GameObject gameObject in Live())
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.destroyed || gameObject.destroyed || !behaviour.enabled || !gameObject.activeSelf)
                        continue;
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        Invoke(behaviour, "Start");
                    }
                    Invoke(behaviour, "Update");
                }
            }
        }

        public static void ClearScene()
        {
            foreach (GameObject gameObject in scene.ToList())
                Object.Destroy(gameObject);
        }

        internal static List<GameObject> Live() => scene.Concat(kept).ToList();

        internal static void Awake(MonoBehaviour behaviour) => Invoke(behaviour, "Awake");

        internal static void Add(GameObject gameObject) => scene.Add(gameObject);

        internal static void Keep(GameObject gameObject)
        {
            if (gameObject != null && scene.Remove(gameObject))
                kept.Add(gameObject);
        }

        /// <summary>Takes an asset out of the scene, so that it neither updates nor is cleared.</summary>
        internal static void Unlist(GameObject gameObject)
        {
            scene.Remove(gameObject);
            for (int i = 0; gameObject != null && i < gameObject.transform.childCount; i++)
                Unlist(gameObject.transform.GetChild(i).gameObject);
        }

        /// <summary>Destroys the object with its components and children.</summary>
        internal static void Remove(GameObject gameObject)
        {
            while (gameObject.transform.childCount > 0)
                Object.Destroy(gameObject.transform.GetChild(0).gameObject);
            gameObject.destroyed = true;
            gameObject.components.ForEach(component => component.destroyed = true);
            scene.Remove(gameObject);
            kept.Remove(gameObject);
        }

        private static void Invoke(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
                ((Action)Delegate.CreateDelegate(typeof(Action), behaviour, method))();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>The host's pointer device: the host moves it and holds its button down.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static bool mouseButtonHeld { get; set; }

        public static bool GetMouseButton(int button) => button == 0 && mouseButtonHeld;
    }

    /// <summary>Assets that the game's build holds, found by path.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out Object asset) ? asset as T : null;

        public static void Add(string path, Object asset)
        {
            PlayerLoop.Unlist(asset as GameObject);
            assets[path] = asset;
        }
    }
}
