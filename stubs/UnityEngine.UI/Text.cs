// Stand-in for UnityEngine.UI.Text (Unity is not on this machine): keeps its text, font, size and
// colour; its mesh is one quad per character, left to right, a line down at each newline.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; SetVerticesDirty(); } }
        public Font font { get { return m_Font; } set { m_Font = value; SetVerticesDirty(); } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetVerticesDirty(); } }

        // Each glyph is a square of the font size; its corners go top left, top right, bottom
        // right, bottom left, as two triangles.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            float size = m_FontSize, x = 0f, y = 0f;
            foreach (char c in m_Text)
            {
                if (c == '\n')
                {
                    x = 0f;
                    y -= size;
                    continue;
                }
                int first = toFill.currentVertCount;
                toFill.AddVert(new Vector3(x, y, 0f));
                toFill.AddVert(new Vector3(x + size, y, 0f));
                toFill.AddVert(new Vector3(x + size, y - size, 0f));
                toFill.AddVert(new Vector3(x, y - size, 0f));
                toFill.AddTriangle(first, first + 1, first + 2);
                toFill.AddTriangle(first + 2, first + 3, first);
                x += size;
            }
        }
    }
}
