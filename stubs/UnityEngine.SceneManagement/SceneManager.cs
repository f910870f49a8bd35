// Stand-in for UnityEngine.SceneManagement (Unity is not on this machine). Scenes are not
// written: the host and the tests register, by name, what makes each scene's objects; a load
// destroys what was not kept, makes the new scene, wakes its objects and raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int _handle;
        internal Scene(int handle) { _handle = handle; }

        public string name { get { return _handle < 0 ? "DontDestroyOnLoad" : SceneManager.NameOf(_handle); } }
        public int buildIndex { get { return _handle < 0 ? -1 : SceneManager.IndexOf(name); } }
        public bool IsValid() { return _handle != 0; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> _buildList = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        static readonly List<AsyncOperation> _loading = new List<AsyncOperation>();
        static int _nextHandle = 1;
        internal static int activeHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Not part of Unity: clears the build list, pending loads and sceneLoaded handlers, then
        /// starts a fresh, unnamed active scene.
        /// </summary>
        internal static void Reset()
        {
            _buildList.Clear();
            _names.Clear();
            _loading.Clear();
            sceneLoaded = null;
            activeHandle = _nextHandle++;
            _names[activeHandle] = "";
        }

        /// <summary>The stand-in's own: adds a scene to the build list; build makes its objects.</summary>
        public static void AddToBuild(string name, Action build) { _buildList.Add(new KeyValuePair<string, Action>(name, build)); }

        internal static string NameOf(int handle) { string n; return _names.TryGetValue(handle, out n) ? n : ""; }
        internal static int IndexOf(string name) { return _buildList.FindIndex(p => p.Key == name); }

        public static Scene GetActiveScene() { return new Scene(activeHandle); }

        /// <summary>
        /// LoadScene goes through the same queue as LoadSceneAsync, so its scene is in place only
        /// after two Ticks, unlike Unity, where it is in place by the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= _buildList.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build list");
                return null;
            }
            return LoadSceneAsync(_buildList[sceneBuildIndex].Key);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (IndexOf(sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it is not in the build list");
                return null;
            }
            AsyncOperation op = new AsyncOperation(sceneName);
            _loading.Add(op);
            return op;
        }

        // Each frame: a load reaches 0.9 on its first frame, then activates once allowed.
        internal static void Tick()
        {
            if (_loading.Count == 0) return;
            AsyncOperation op = _loading[0];
            if (op.progress < 0.9f) { op.progress = 0.9f; return; }
            if (!op.allowSceneActivation) return;
            _loading.RemoveAt(0);
            // Every load here replaces the scene and handlers always get LoadSceneMode.Single,
            // unlike Unity, which can also load a scene additively.
            Engine.UnloadScene();
            activeHandle = _nextHandle++;
            _names[activeHandle] = op.sceneName;
            Engine.Build(_buildList[IndexOf(op.sceneName)].Value);
            op.progress = 1f;
            op.isDone = true;
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(GetActiveScene(), LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string sceneName;
        internal AsyncOperation(string sceneName) { this.sceneName = sceneName; allowSceneActivation = true; }

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; }
    }
}
