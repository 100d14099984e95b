// Stand-in for the Unity engine's scene manager (plain stand-in). Scenes are built in code by the
// host program, which registers a builder for each name; loads take effect at the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name;
        public bool loaded;
    }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data == null ? null : data.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
    }

    public static class SceneManager
    {
        internal static SceneData active;
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<System.Action> pending = new List<System.Action>();

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            if (!Engine.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it is not built.");
                return op;
            }
            pending.Add(() => { Load(sceneName, mode); op.isDone = true; });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            // The only loaded scene can be unloaded here, leaving no active scene; Unity refuses
            // to unload the last loaded scene.
            pending.Add(() => { Unload(loaded.FirstOrDefault(s => s.name == sceneName)); op.isDone = true; });
            return op;
        }

        public static Scene GetSceneByName(string name) { return new Scene(loaded.FirstOrDefault(s => s.name == name)); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            active = scene.data;
            return true;
        }

        internal static void ProcessPending()
        {
            var now = pending.ToList();
            pending.Clear();
            foreach (var a in now) a();
        }

        // Builds the named scene at once; the host program uses this for the first scene.
        internal static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in loaded.ToList()) Unload(s);
            var data = new SceneData { name = sceneName };
            var previous = active;
            active = data;
            Engine.scenes[sceneName]();
            data.loaded = true;
            loaded.Add(data);
            foreach (var g in Engine.LiveObjects().Where(g => g.sceneData == data && g.transform.parentTransform == null).ToList())
                Engine.ActiveChanged(g, false);
            if (mode == LoadSceneMode.Additive && previous != null) active = previous;
        }

        static void Unload(SceneData scene)
        {
            if (scene == null) return;
            foreach (var g in Engine.LiveObjects().Where(g => g.sceneData == scene && g.transform.parentTransform == null).ToList())
                Engine.DestroyObject(g);
            scene.loaded = false;
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
        }
    }
}
