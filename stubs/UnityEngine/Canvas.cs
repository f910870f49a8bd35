// Stand-in for UnityEngine's Canvas, CanvasGroup, CanvasRenderer, RectTransform, Font, UIVertex
// and ICanvasRaycastFilter (Unity is not on this machine): they keep what they are given and draw
// nothing. A RectTransform takes the place of its object's Transform, as in Unity.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public sealed class CanvasRenderer : Component
    {
        internal Mesh mesh;
        internal float alpha = 1f;

        public void SetMesh(Mesh mesh) { this.mesh = mesh; }
        public void SetAlpha(float alpha) { this.alpha = alpha; }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class Font : Object { }

    public struct UIVertex
    {
        public Vector3 position;
    }

    // The anchored position is the local position (anchors at the parent's pivot); the offsets
    // are the corners of the rect around it, as sizeDelta and pivot give them.
    public sealed class RectTransform : Transform
    {
        Vector2 _sizeDelta = new Vector2(100f, 100f);
        Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Scale(_sizeDelta, _pivot); }
            set
            {
                Vector2 max = offsetMax;
                SetCorners(value, max);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Scale(_sizeDelta, new Vector2(1f - _pivot.x, 1f - _pivot.y)); }
            set
            {
                Vector2 min = offsetMin;
                SetCorners(min, value);
            }
        }

        void SetCorners(Vector2 min, Vector2 max)
        {
            _sizeDelta = max - min;
            anchoredPosition = min + Scale(_sizeDelta, _pivot);
        }

        static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }

        internal void CopyRect(RectTransform from)
        {
            _sizeDelta = from._sizeDelta;
            _pivot = from._pivot;
        }
    }
}
