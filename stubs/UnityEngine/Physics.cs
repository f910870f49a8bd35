// Stand-in for UnityEngine's Ray, RaycastHit, colliders, Physics.Raycast and LayerMask (Unity is
// not on this machine): plain geometry; a ray hits the nearest enabled collider on an active
// object: a box (its own axes, scaled with the object), a sphere, or a mesh's bounding box.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // The distance along the ray to this collider, or -1.
        internal virtual float Hit(Ray ray) { return -1f; }

        // Where a box in this object's own space is first met, as a distance in the world.
        internal float HitBox(Ray ray, Vector3 center, Vector3 size)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float min = center[i] - size[i] * 0.5f, max = center[i] + size[i] * 0.5f;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min || o[i] > max) return -1f;
                    continue;
                }
                float t1 = (min - o[i]) / d[i], t2 = (max - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || far < 0f) return -1f;
            return Math.Max(near, 0f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override float Hit(Ray ray) { return HitBox(ray, center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override float Hit(Ray ray)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - r * r;
            float disc = b * b - c;
            if (disc < 0f) return -1f;
            float root = (float)Math.Sqrt(disc);
            if (-b + root < 0f) return -1f;
            return Math.Max(-b - root, 0f);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override float Hit(Ray ray)
        {
            if (sharedMesh == null || sharedMesh.vertices.Length == 0) return -1f;
            Vector3 min = sharedMesh.vertices[0], max = min;
            foreach (Vector3 v in sharedMesh.vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            return HitBox(ray, (min + max) / 2f, max - min);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool any = false;
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (!c.enabled) continue;
                    float d = c.Hit(ray);
                    // A ray that starts inside a box, a sphere or a mesh's bounds gets distance 0
                    // from Hit, so that collider is reported as hit at the ray's origin; Unity's
                    // Raycast does not detect colliders that the ray starts inside.
                    if (d < 0f || d > best) continue;
                    best = d;
                    any = true;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, collider = c };
                }
            }
            return any;
        }
    }

    // Unity's built-in layers; a project layer is numbered from 8 up the first time it is named.
    public struct LayerMask
    {
        static readonly List<string> _names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            // Unity returns -1 for a name that is not set up as a layer in the project; here an
            // unknown name is added instead, so only a null or empty name gives -1.
            if (!_names.Contains(layerName)) _names.Add(layerName);
            return _names.IndexOf(layerName);
        }
    }
}
