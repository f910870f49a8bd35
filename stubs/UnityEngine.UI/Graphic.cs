// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic and VertexHelper (Unity is not on this
// machine): a graphic keeps its colour and material; once changed, before the frame is drawn, it
// builds its mesh through OnPopulateMesh into a VertexHelper and hands it to its CanvasRenderer;
// nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] Material m_Material;

        public Color color { get { return m_Color; } set { m_Color = value; } }

        // Without a material of its own a graphic has a blank one, as Unity's default UI material.
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material((Shader)null)); }
            set { m_Material = value; }
        }

        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

        // Nothing animates here: the alpha is there at once.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }

        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }

        internal bool dirty = true;

        public virtual void SetVerticesDirty() { dirty = true; }

        // As the canvas does before drawing a changed graphic: its triangles to the canvas renderer.
        internal void Rebuild()
        {
            dirty = false;
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            Mesh mesh = new Mesh { vertices = stream.ConvertAll(v => v.position).ToArray(), triangles = new int[stream.Count] };
            for (int i = 0; i < stream.Count; i++) mesh.triangles[i] = i;
            canvasRenderer.SetMesh(mesh);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    // The vertices and triangles of a UI mesh.
    public class VertexHelper
    {
        readonly List<UIVertex> _verts = new List<UIVertex>();
        readonly List<int> _indices = new List<int>();

        public int currentVertCount { get { return _verts.Count; } }

        public void Clear()
        {
            _verts.Clear();
            _indices.Clear();
        }

        public void AddVert(Vector3 position) { _verts.Add(new UIVertex { position = position }); }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            _indices.Add(idx0);
            _indices.Add(idx1);
            _indices.Add(idx2);
        }

        // Three vertices per triangle, in order.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in _indices) stream.Add(_verts[i]);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (UIVertex v in verts)
            {
                _indices.Add(_verts.Count);
                _verts.Add(v);
            }
        }
    }
}
