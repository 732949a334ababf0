// Stand-in for the Unity engine (not rebuilt): scenes. What a scene holds is made by the builder that the
// host registers under its name (EngineHost.RegisterScene); loads take effect at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData data;
        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            // A scene with no data gives an empty array here. Unity throws an ArgumentException
            // when asked for the roots of a scene that is not loaded.
            return d == null ? new GameObject[0] : EngineHost.objects.Where(g => !g.destroyed && g.scene.data == d && g.transform.parent == null).ToArray();
        }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return data == null ? 0 : data.handle; }
    }

    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded;
        internal int handle;
    }

    public static class SceneManager
    {
        private static readonly List<SceneData> loaded = new List<SceneData>();
        private static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
        private static readonly List<AsyncOperation> pendingops = new List<AsyncOperation>();
        private static SceneData active;
        private static int handles;
        internal static Scene dontdestroy;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() { ResetAll(); }

        internal static void ResetAll()
        {
            loaded.Clear(); pending.Clear(); pendingops.Clear();
            active = New("Untitled");
            dontdestroy = new Scene { data = New("DontDestroyOnLoad") };
            loaded.Remove(dontdestroy.data);
            sceneLoaded = null;
        }

        private static SceneData New(string name)
        {
            var d = new SceneData { name = name, loaded = true, handle = ++handles };
            loaded.Add(d);
            return d;
        }

        public static Scene GetActiveScene() { return new Scene { data = active }; }
        public static Scene GetSceneByName(string name) { return new Scene { data = loaded.LastOrDefault(d => d.name == name) }; }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode) { LoadSceneAsync(name, mode); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (!EngineHost.HasScene(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it."); return null; }
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
            pendingops.Add(op);
            return op;
        }

        private static void Unload(SceneData d)
        {
            foreach (GameObject g in EngineHost.objects.Where(g => g.scene.data == d && g.transform.parent == null).ToList()) EngineHost.DestroyNow(g);
            d.loaded = false;
            loaded.Remove(d);
        }

        /// <summary>Called by the host at the start of a frame: carries out the loads asked for since the last one.</summary>
        internal static void ProcessLoads()
        {
            while (pending.Count > 0)
            {
                var load = pending[0]; AsyncOperation op = pendingops[0];
                pending.RemoveAt(0); pendingops.RemoveAt(0);
                if (load.Value == LoadSceneMode.Single) foreach (SceneData d in loaded.ToList()) Unload(d);
                SceneData scene = New(load.Key);
                if (load.Value == LoadSceneMode.Single) { active = scene; Time.levelstart = Time.time; }
                EngineHost.Build(load.Key, new Scene { data = scene });
                op.isDone = true;
                sceneLoaded?.Invoke(new Scene { data = scene }, load.Value);
            }
        }
    }
}
