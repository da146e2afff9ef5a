// Stand-in for the Unity engine (UnityEngine): scenes the host registers (SceneManager), assets the
// host registers (Resources), and axes the host sets (Input).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly Action build;

        internal Scene(string name, int buildIndex, Action build)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            this.build = build;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        static readonly List<Scene> scenes = new List<Scene>();
        static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
        static Scene? pending;
        static bool loading;
        static Scene active = new Scene("", -1, null);

        // Host API: a scene the game can load by name or build index; build makes its objects.
        public static void Register(string name, int buildIndex, Action build)
        {
            scenes.RemoveAll(e => e.name == name);
            scenes.Add(new Scene(name, buildIndex, build));
        }

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Request(scenes.FindIndex(e => e.name == sceneName), sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Request(scenes.FindIndex(e => e.buildIndex == sceneBuildIndex), "#" + sceneBuildIndex);

        // Done at the end of the frame, or at once outside a frame.
        static AsyncOperation Request(int index, string asked)
        {
            if (index < 0)
            {
                Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            pending = scenes[index];
            pendingOperations.Add(op);
            if (!Player.inFrame) ProcessPendingLoad();
            return op;
        }

        // The old scene goes (but DontDestroyOnLoad objects), the new one is built inside StandIn.Build.
        internal static void ProcessPendingLoad()
        {
            if (loading) return;
            loading = true;
            try
            {
                while (pending != null)
                {
                    Scene next = pending.Value;
                    pending = null;
                    foreach (GameObject go in Player.SceneObjects())
                        if (!go.destroyed && (object)go.transform.parentRef == null && !go.dontDestroy) Player.DestroyNow(go);
                    active = next;
                    Player.Build(active.build);
                    Player.ProcessDestroys();
                    foreach (AsyncOperation op in pendingOperations)
                    {
                        op.progress = 1f;
                        op.isDone = true;
                    }
                    pendingOperations.Clear();
                }
            }
            finally
            {
                loading = false;
            }
        }

        internal static void Clear()
        {
            scenes.Clear();
            pendingOperations.Clear();
            pending = null;
            loading = false;
            active = new Scene("", -1, null);
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Host API: Load(name) returns this asset. A GameObject becomes a prefab, out of the scene.
        public static void Register(string name, Object asset)
        {
            assets[name] = asset;
            GameObject go = asset as GameObject;
            if ((object)go != null) Player.MakeAsset(go);
        }

        public static Object Load(string path)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) && asset ? asset : null;
        }

        internal static void Clear()
        {
            assets.Clear();
        }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Host API: the value GetAxis returns for that axis until set again.
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        internal static void Clear()
        {
            axes.Clear();
        }
    }
}
