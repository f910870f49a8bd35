// Stand-in for UnityEngine.GameObject (Unity is not on this machine): components, activation,
// Find by name or path (active objects only), tags and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _activeSelf = true;
        internal bool keep;
        internal int sceneHandle;
        Transform _transform;

        public string tag { get; set; }
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            sceneHandle = SceneManagement.SceneManager.activeHandle;
            _transform = new Transform();
            _transform.Attach(this);
            this.components.Add(_transform);
            Engine.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = _transform; t != null; t = t.parent)
                    if (!t.gameObject._activeSelf) return false;
                return true;
            }
        }

        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(keep ? -1 : sceneHandle); } }

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            bool before = activeInHierarchy;
            _activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.ActivationChanged(this, after);
        }

        internal void SetActiveQuiet(bool value) { _activeSelf = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentQuiet(componentType);
            Engine.Added(c);
            return c;
        }

        internal Component AddComponentQuiet(Type componentType)
        {
            if (componentType == typeof(Transform)) return _transform;
            if (componentType == typeof(RectTransform))
            {
                // A RectTransform takes the place of the Transform, as in Unity.
                if (!(_transform is RectTransform))
                {
                    RectTransform rect = new RectTransform();
                    rect.Attach(this);
                    rect.TakeOver(_transform);
                    components[components.IndexOf(_transform)] = rect;
                    _transform = rect;
                }
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Serialization.FillDefaults(c, 0);
            c.Attach(this);
            components.Add(c);
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent r = (RequireComponent)a;
                foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            }
            return c;
        }

        internal void Detach(Component c) { components.Remove(c); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && c.IsAlive()) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && c.IsAlive()) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == type && c.IsAlive()) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T && c.IsAlive()) found.Add((T)(object)c);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children.ToArray())
                Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>
        /// Walks up through every parent and returns the first live match, even on an inactive
        /// GameObject, unlike Unity, whose GetComponentInParent without includeInactive skips
        /// inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        internal int Deliver(string methodName, object value)
        {
            int received = 0;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && Engine.Send((MonoBehaviour)c, methodName, value, true)) received++;
            return received;
        }

        public void SendMessage(string methodName)
        {
            if (Deliver(methodName, null) == 0) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active objects only; "a/b" finds b whose parent is a ("/a/b": a is a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            List<string> path = new List<string>();
            foreach (string p in parts) if (p.Length > 0) path.Add(p);
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Count - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Count - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == path[i];
                }
                if (match && (!fromRoot || t.parent == null)) return go;
            }
            return null;
        }
    }
}
