// Stand-in for UnityEngine.Object (Unity is not on this machine): a destroyed object, or a
// component made with `new` and never added to a GameObject, compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int _nextId = 1;
        readonly int _id = _nextId++;
        string _name = "";
        internal bool destroyed;

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return _id; }

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        // Alive as Unity sees it: not destroyed (a component must also sit on a GameObject).
        internal virtual bool IsAlive() { return !destroyed; }

        static bool Same(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || !a.IsAlive();
            bool bNull = ReferenceEquals(b, null) || !b.IsAlive();
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) { return Same(a, b); }
        public static bool operator !=(Object a, Object b) { return !Same(a, b); }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.IsAlive(); }
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return Same(this, (Object)other);
        }
        public override int GetHashCode() { return _id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            Engine.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            // For a child this stub marks its root as kept. Unity keeps only root objects and, for
            // a child, warns and keeps nothing.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, position, rotation); }

        // Stand-ins for assets (materials, textures ...) copy themselves field by field.
        internal virtual Object CloneAsset()
        {
            // MemberwiseClone also copies _id, so the copy gives the same GetInstanceID and hash
            // code as the original. In Unity each copy gets an ID of its own.
            Object copy = (Object)MemberwiseClone();
            return copy;
        }
    }

    // Instantiate: copies a hierarchy and its components; references inside the copy point at the copy.
    // Game scripts keep only their serialized fields, as Unity's serializer copies; stand-in
    // components copy all their fields.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || !original.IsAlive())
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component != null ? ((Component)original).gameObject : null);
            if (srcGo == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            Engine.BeginBuild();
            GameObject copy;
            try
            {
                copy = CopyObjects(srcGo, parent, map, pairs);
                copy.name = srcGo.name + "(Clone)";
                if (position.HasValue) copy.transform.position = position.Value;
                else if (parent == null) copy.transform.localPosition = srcGo.transform.localPosition;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    ISerializationCallbackReceiver before = p.Key as ISerializationCallbackReceiver;
                    if (before != null) before.OnBeforeSerialize();
                    CopyFields(p.Key, p.Value, map);
                    Engine.Added(p.Value);
                }
            }
            finally { Engine.EndBuild(); }
            if (original is Component) return map[original];
            return copy;
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.SetActiveQuiet(src.activeSelf);
            RectTransform rect = src.transform as RectTransform;
            if (rect != null) ((RectTransform)dst.AddComponentQuiet(typeof(RectTransform))).CopyRect(rect);
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) dst.transform.SetParent(parent, false);
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = dst.AddComponentQuiet(c.GetType());
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in src.transform.children)
                CopyObjects(child.gameObject, dst.transform, map, pairs);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            bool standIn = src.GetType().Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in Serialization.Fields(src.GetType()))
                if (standIn || Serialization.IsSerialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, standIn));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool shallow)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || shallow) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, false), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, false));
                return n;
            }
            if (Serialization.IsSerializableClass(t))
            {
                object n = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in Serialization.Fields(t))
                    if (Serialization.IsSerialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), map, false));
                return n;
            }
            return v;
        }
    }

    // What Unity's serializer keeps: public or [SerializeField] instance fields, not
    // [NonSerialized], readonly or const.
    static class Serialization
    {
        // The instance fields a type declares and inherits, below Component (or Object).
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            Type t = f.FieldType;
            return !typeof(Delegate).IsAssignableFrom(t) && (!t.IsGenericType || t.GetGenericTypeDefinition() == typeof(List<>));
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // A new component's serialized strings, lists, arrays and serializable classes are never null.
        internal static void FillDefaults(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                // The stand-in's own components keep their fields as they make them.
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || !IsSerialized(f) || f.GetValue(target) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType) f.SetValue(target, Activator.CreateInstance(ft));
                else if (IsSerializableClass(ft))
                {
                    object v = Activator.CreateInstance(ft, true);
                    FillDefaults(v, depth + 1);
                    f.SetValue(target, v);
                }
            }
        }
    }
}
