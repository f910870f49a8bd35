// The engine stand-in's own entry (Unity is not on this machine): the player loop that the host
// and the tests drive one frame at a time, the reset to a fresh empty world, and the calls that
// feed input. Scripts' messages and coroutines run here in Unity's order; an exception thrown by
// one is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<Type, int> _order = new Dictionary<Type, int>();
        static List<Component> _building;
        static int _buildDepth;
        static GameObject _shelf;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Called after each frame's LateUpdate, where a camera would render.</summary>
        public static event Action Rendering;

        /// <summary>Called when an animator plays a state: the host makes the calls that the
        /// state's clip events would make.</summary>
        public static event Action<Animator, string> AnimatorPlayed;

        /// <summary>A fresh, empty world: no objects, time 0, no input, no registered scenes;
        /// data (PlayerPrefs) under the given folder, StreamingAssets at the given path.</summary>
        public static void Reset(string persistentDataPath, string streamingAssetsPath)
        {
            foreach (GameObject go in _objects) go.destroyed = true;  // the last run's singletons read null
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _destroyQueue.Clear();
            _invokes.Clear();
            _order.Clear();
            _building = null;
            _buildDepth = 0;
            _shelf = null;
            Rendering = null;
            AnimatorPlayed = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Application.Reset(persistentDataPath, streamingAssetsPath);
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.Reset();
            BrivoRix.Unity3d.SdkU3d.Reset();
            InsightAR.InsightARInterface.Reset();
            Shader.Reset();
            AudioListener.volume = 1f;
        }

        /// <summary>A blank prefab: a hierarchy kept inactive off the scene until Instantiate copies it.</summary>
        public static GameObject NewPrefab(string name)
        {
            if (_shelf == null)
            {
                _shelf = new GameObject("(prefabs)");
                _shelf.SetActive(false);
                _shelf.keep = true;
            }
            GameObject go = new GameObject(name);
            go.transform.SetParent(_shelf.transform, false);
            return go;
        }

        /// <summary>Objects made inside build have their Awake and OnEnable called once build
        /// returns, in the order they were made, as when a scene loads.</summary>
        public static void Build(Action build)
        {
            BeginBuild();
            try { build(); }
            finally { EndBuild(); }
        }

        internal static void BeginBuild()
        {
            if (_buildDepth++ == 0) _building = new List<Component>();
        }

        internal static void EndBuild()
        {
            if (--_buildDepth > 0) return;
            List<Component> built = _building;
            _building = null;
            foreach (Component c in built)
            {
                ISerializationCallbackReceiver r = c as ISerializationCallbackReceiver;
                if (r != null && c.IsAlive()) Guard(r.OnAfterDeserialize);
            }
            foreach (Component c in built) Added(c);
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            SceneManagement.SceneManager.Tick();
            BrivoRix.Unity3d.SdkU3d.Deliver();
            foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "FixedUpdate", null, true);
            RunStarts();
            foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "Update", null, true);
            ResumeCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "LateUpdate", null, true);
            GUI.BeginFrame();
            foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "OnGUI", null, true);
            Guard(Application.RaiseBeforeRender);
            foreach (MonoBehaviour b in Live())
            {
                UI.Graphic graphic = b as UI.Graphic;
                if (graphic != null && graphic.dirty) Guard(graphic.Rebuild);
            }
            if (Rendering != null) Guard(Rendering);
            ResumeCoroutines(true);
            RunDestroys();
            Time.EndFrame();
        }

        /// <summary>Sends OnApplicationPause to every active script, as a device does.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Live()) Send(b, "OnApplicationPause", paused, true);
        }

        /// <summary>The project's script execution order: scripts of a lower order get their
        /// messages first (0 for the rest); scripts of the same order keep the order they came in.</summary>
        public static void ExecutionOrder(Type script, int order) { _order[script] = order; }

        /// <summary>Wires a button's click to a script's method, as the inspector does: the call
        /// is kept in the button and a copy made by Instantiate calls the copy's script.</summary>
        public static void Wire(UI.Button button, Events.UnityAction call)
        {
            button.persistentTarget = (MonoBehaviour)call.Target;
            button.persistentMethod = call.Method.Name;
        }

        internal static void StatePlayed(Animator animator, string state)
        {
            if (AnimatorPlayed != null) Guard(() => AnimatorPlayed(animator, state));
        }

        /// <summary>Input for the next frame: a key pressed (down this frame, up the next).</summary>
        public static void Press(KeyCode key) { Input.QueueKey(key); }

        /// <summary>Input for the next frame: the touches on the screen.</summary>
        public static void Touches(params Touch[] touches) { Input.QueueTouches(touches); }

        /// <summary>Input for the next frame: the mouse at a point, its left button down or up.</summary>
        public static void Mouse(Vector3 position, bool buttonDown) { Input.QueueMouse(position, buttonDown); }

        internal static IEnumerable<GameObject> AllObjects() { return _objects.ToArray(); }

        internal static void Register(GameObject go) { _objects.Add(go); }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (MonoBehaviour b in _behaviours)
                if (b.IsAlive() && b.awoken && b.enabled && b.gameObject.activeInHierarchy) live.Add(b);
            if (_order.Count == 0) return live;
            int none = 0;
            return live.OrderBy(b => _order.TryGetValue(b.GetType(), out none) ? none : 0).ToList();
        }

        static void RunStarts()
        {
            for (bool any = true; any; )
            {
                any = false;
                foreach (MonoBehaviour b in Live())
                {
                    if (b.started) continue;
                    b.started = any = true;
                    Send(b, "Start", null, true);
                }
            }
        }

        // A component was added (or its build finished): Awake and OnEnable if its object is active.
        internal static void Added(Component c)
        {
            if (_building != null) { _building.Add(c); return; }
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            if (!_behaviours.Contains(b)) _behaviours.Add(b);
            if (b.IsAlive() && b.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake", null, true);
            }
            if (b.IsAlive() && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable", null, true);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (_building != null) return;
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (active != b.gameObject.activeInHierarchy) continue;
                if (active) Wake(b);
                else
                {
                    if (b.enabled && b.awoken) Send(b, "OnDisable", null, true);
                    StopCoroutines(b);
                }
            }
        }

        internal static void EnabledChanged(Behaviour be)
        {
            MonoBehaviour b = be as MonoBehaviour;
            if (b == null || !b.IsAlive() || !b.gameObject.activeInHierarchy || _building != null) return;
            if (!b.awoken) return;
            Send(b, b.enabled ? "OnEnable" : "OnDisable", null, true);
        }

        // Calls a message by name if the script has it; a Start that returns IEnumerator runs as a coroutine.
        internal static bool Send(MonoBehaviour b, string message, object arg, bool optional)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m == null)
            {
                if (!optional) Debug.LogError("SendMessage " + message + " has no receiver!");
                return false;
            }
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
                object r = m.Invoke(b, args);
                IEnumerator routine = r as IEnumerator;
                if (routine != null) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static MethodInfo Method(Type t, string name)
        {
            string key = t.FullName + ":" + name;
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (Type ty = t; ty != null && m == null; ty = ty.BaseType)
                foreach (MethodInfo mi in ty.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; break; }
            _methods[key] = m;
            return m;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Coroutines: run to the first yield at once, then resume in the frame's order.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            Coroutine co = new Coroutine(owner, routine);
            if (!owner.IsAlive() || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    Finish(co);
                    // As in Unity, a coroutine waiting on this one goes on in the same frame.
                    foreach (Coroutine waiting in _coroutines.ToArray())
                        if (waiting.waitingOn == co && waiting.owner.IsAlive() && waiting.owner.gameObject.activeInHierarchy) Advance(waiting);
                    return;
                }
            }
            catch (Exception e)
            {
                Finish(co);
                Debug.LogException(e);
                return;
            }
            object y = co.routine.Current;
            co.waitingOn = y;
            co.frame = Time.frameCount;
            WaitForSeconds w = y as WaitForSeconds;
            if (w != null) co.resumeAt = Time.time + w.seconds;
            IEnumerator nested = y as IEnumerator;
            if (nested != null && !(y is CustomYieldInstruction)) co.waitingOn = StartCoroutine(co.owner, nested);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            _coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.waitingOn;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y == null) return true;
            if (y is WaitForSeconds) return Time.time >= co.resumeAt;
            Coroutine inner = y as Coroutine;
            if (inner != null) return inner.done;
            AsyncOperation op = y as AsyncOperation;
            if (op != null) return op.isDone;
            CustomYieldInstruction custom = y as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co.done || (!endOfFrame && co.frame == Time.frameCount) || !Ready(co, endOfFrame)) continue;
                if (!co.owner.IsAlive() || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                Advance(co);
            }
        }

        static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c.owner == (object)owner) Finish(c);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            _invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in _invokes.ToArray())
            {
                if (Time.time < i.at) continue;
                _invokes.Remove(i);
                if (!i.owner.IsAlive()) continue;
                if (i.owner.isActiveAndEnabled) Send(i.owner, i.method, null, false);
            }
        }

        // Destroy takes effect at the end of the frame (or once its delay has passed).
        internal static void QueueDestroy(Object obj, float at)
        {
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> p in _destroyQueue.ToArray())
            {
                if (p.Value > Time.time) continue;
                _destroyQueue.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
                        if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable", null, true);
                DestroyTree(go);
                go.transform.Unlink();
            }
            else if (c != null && !(c is Transform))
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.awoken && b.isActiveAndEnabled) Send(b, "OnDisable", null, true);
                if (b != null && b.awoken) Send(b, "OnDestroy", null, true);
                c.destroyed = true;
                if (c.gameObject != null) c.gameObject.Detach(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        // As in Unity, the whole hierarchy is still there while its scripts' OnDestroy run (parent first).
        static void DestroyTree(GameObject go)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
                if (b.awoken && b.IsAlive()) Send(b, "OnDestroy", null, true);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                c.destroyed = true;
                Forget(c);
            }
            go.destroyed = true;
            _objects.Remove(go);
        }

        static void Forget(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            _behaviours.Remove(b);
            StopCoroutines(b);
            _invokes.RemoveAll(i => i.owner == (object)b);
        }

        // A scene load destroys every root object that was not kept.
        internal static void UnloadScene()
        {
            foreach (GameObject go in _objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
        }
    }
}
