// Stand-in for Slate's extension methods on Unity objects (Slate is not on this machine):
// GetAddComponent and FindInChildren, as their names say.
using UnityEngine;

namespace Slate
{
    public static class Extensions
    {
        // The object's component of type T, added if it has none.
        public static T GetAddComponent<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null) component = go.AddComponent<T>();
            return component;
        }

        // The first transform of that name below root, depth first, root itself included if asked.
        public static Transform FindInChildren(this Transform root, string name, bool includeRoot)
        {
            if (includeRoot && root.name == name) return root;
            for (int i = 0; i < root.childCount; i++)
            {
                Transform found = root.GetChild(i).FindInChildren(name, true);
                if (found != null) return found;
            }
            return null;
        }
    }
}
