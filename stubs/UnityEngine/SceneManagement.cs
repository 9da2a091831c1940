// Stand-in for UnityEngine.SceneManagement: the build's scenes (index, name, and the code that builds
// their objects, registered by the host), loaded and unloaded on the next frame as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string Name;
        public int BuildIndex;
        public bool IsLoaded;
        public readonly List<GameObject> Roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal readonly SceneData Data;
        internal Scene(SceneData p_data) => Data = p_data;

        public string name => Data?.Name;
        public bool isLoaded => Data != null && Data.IsLoaded;
        public GameObject[] GetRootGameObjects() => Data?.Roots.ToArray() ?? Array.Empty<GameObject>();
    }

    public static class SceneManager
    {
        private static readonly List<(int Index, string Name, Action Build)> s_build = new List<(int, string, Action)>();
        private static readonly List<SceneData> s_loaded = new List<SceneData>();
        private static readonly List<(AsyncOperation Operation, Action Run)> s_pending = new List<(AsyncOperation, Action)>();
        private static readonly SceneData s_dontDestroyOnLoad = new SceneData { Name = "DontDestroyOnLoad", IsLoaded = true };
        private static SceneData s_active, s_building;

        public static int sceneCount => s_loaded.Count;

        /// <summary>Registers a scene of the build: its index, name and the code that builds it.</summary>
        public static void AddToBuild(int p_buildIndex, string p_name, Action p_build) => s_build.Add((p_buildIndex, p_name, p_build));

        public static Scene GetSceneAt(int p_index) => new Scene(s_loaded[p_index]);
        public static Scene GetSceneByName(string p_name) => new Scene(s_loaded.FirstOrDefault(x => x.Name == p_name));

        public static bool SetActiveScene(Scene p_scene)
        {
            if (!p_scene.isLoaded)
                return false;
            s_active = p_scene.Data;
            return true;
        }

        public static void MoveGameObjectToScene(GameObject p_gameObject, Scene p_scene)
        {
            RemoveRoot(p_gameObject);
            p_gameObject.Scene = p_scene.Data;
            p_scene.Data.Roots.Add(p_gameObject);
        }

        /// <summary>
        /// A build index or name that is not registered makes First throw here; Unity instead logs
        /// an error and returns null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int p_buildIndex, LoadSceneMode p_mode = LoadSceneMode.Single) =>
            Load(s_build.First(x => x.Index == p_buildIndex), p_mode);

        public static AsyncOperation LoadSceneAsync(string p_name, LoadSceneMode p_mode = LoadSceneMode.Single) =>
            Load(s_build.First(x => x.Name == p_name), p_mode);

        /// <summary>
        /// This unloads even the last loaded scene and leaves none; Unity refuses to unload the
        /// only loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene p_scene)
        {
            var operation = new AsyncOperation();
            s_pending.Add((operation, () => Unload(p_scene.Data)));
            return operation;
        }

        private static AsyncOperation Load((int Index, string Name, Action Build) p_scene, LoadSceneMode p_mode)
        {
            var operation = new AsyncOperation();
            s_pending.Add((operation, () =>
            {
                if (p_mode == LoadSceneMode.Single)
                    foreach (SceneData loaded in s_loaded.ToArray())
                        Unload(loaded);
                var scene = new SceneData { Name = p_scene.Name, BuildIndex = p_scene.Index };
                s_building = scene;
                try
                {
                    p_scene.Build();
                }
                finally
                {
                    s_building = null;
                }
                scene.IsLoaded = true;
                s_loaded.Add(scene);
                if (p_mode == LoadSceneMode.Single || s_active == null)
                    s_active = scene;
                Debug.Write($"[scene] loaded {scene.Name} ({scene.BuildIndex})");
                foreach (GameObject root in scene.Roots.ToArray())
                    Engine.Activate(root);
            }));
            return operation;
        }

        private static void Unload(SceneData p_scene)
        {
            if (p_scene == null || !s_loaded.Contains(p_scene))
                return;
            foreach (GameObject root in p_scene.Roots.ToArray())
                Engine.Deactivate(root);
            p_scene.IsLoaded = false;
            s_loaded.Remove(p_scene);
            if (s_active == p_scene)
                s_active = s_loaded.FirstOrDefault();
            Debug.Write($"[scene] unloaded {p_scene.Name}");
        }

        /// <summary>Runs the loads and unloads asked for since the last frame, in order.</summary>
        internal static void ProcessOperations()
        {
            var operations = s_pending.ToArray();
            s_pending.Clear();
            foreach ((AsyncOperation operation, Action run) in operations)
            {
                run();
                operation.Finish();
            }
        }

        internal static IEnumerable<GameObject> LiveRoots() =>
            s_dontDestroyOnLoad.Roots.Concat(s_loaded.SelectMany(x => x.Roots)).ToArray();

        internal static void AddRoot(GameObject p_gameObject)
        {
            SceneData scene = s_building ?? s_active;
            if (scene == null)
                return;
            p_gameObject.Scene = scene;
            scene.Roots.Add(p_gameObject);
        }

        internal static void RemoveRoot(GameObject p_gameObject)
        {
            p_gameObject.Scene?.Roots.Remove(p_gameObject);
            p_gameObject.Scene = null;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject p_gameObject)
        {
            RemoveRoot(p_gameObject);
            p_gameObject.Scene = s_dontDestroyOnLoad;
            s_dontDestroyOnLoad.Roots.Add(p_gameObject);
        }

        internal static void Reset()
        {
            s_build.Clear();
            s_loaded.Clear();
            s_pending.Clear();
            s_dontDestroyOnLoad.Roots.Clear();
            s_active = s_building = null;
        }
    }
}
