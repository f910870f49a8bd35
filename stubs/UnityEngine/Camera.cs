// Stand-in for UnityEngine.Camera (Unity is not on this machine): a pinhole camera for
// ScreenPointToRay; each frame's rendering (Engine.Rendering) calls OnPreRender and the
// OnRenderImage chain of the scripts on every enabled camera's object, and draws nothing.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public Camera()
        {
            fieldOfView = 60f;
            nearClipPlane = 0.3f;
            Engine.Rendering -= RenderAll;
            Engine.Rendering += RenderAll;
        }

        public float fieldOfView { get; set; }
        public float nearClipPlane { get; set; }

        float _aspect = -1f;

        // The screen's aspect unless one was set.
        public float aspect
        {
            get { return _aspect > 0f ? _aspect : (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        // The first enabled camera, on an active object, tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Active())
                    if (c.tag == "MainCamera") return c;
                return null;
            }
        }

        // A ray from the near plane through a screen point (pixels, origin bottom left).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (position.x / Screen.width * 2f - 1f) * tan * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * tan;
            Vector3 local = new Vector3(x, y, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        static List<Camera> Active()
        {
            List<Camera> found = new List<Camera>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Camera c in go.GetComponents<Camera>())
                    if (c.enabled) found.Add(c);
            }
            return found;
        }

        static void RenderAll()
        {
            foreach (Camera c in Active()) if (c.isActiveAndEnabled) c.Render();
        }

        // OnPreRender, then each image effect hands its output on to the next; the last writes to
        // the screen (a null destination).
        void Render()
        {
            List<KeyValuePair<MonoBehaviour, MethodInfo>> effects = new List<KeyValuePair<MonoBehaviour, MethodInfo>>();
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                if (!b.awoken || !b.isActiveAndEnabled) continue;
                Engine.Send(b, "OnPreRender", null, true);
                MethodInfo m = RenderImage(b.GetType());
                if (m != null) effects.Add(new KeyValuePair<MonoBehaviour, MethodInfo>(b, m));
            }
            RenderTexture source = new RenderTexture(Screen.width, Screen.height, 24);
            for (int i = 0; i < effects.Count; i++)
            {
                RenderTexture destination = i == effects.Count - 1 ? null : new RenderTexture(Screen.width, Screen.height, 24);
                try { effects[i].Value.Invoke(effects[i].Key, new object[] { source, destination }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                source = destination;
            }
        }

        static MethodInfo RenderImage(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod("OnRenderImage", Engine.AnyInstance | BindingFlags.DeclaredOnly, null,
                    new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                if (m != null) return m;
            }
            return null;
        }
    }
}
