/*
 * Rewrites the text's generated mesh into a vertical layout: after the base Text builds its mesh,
 * each glyph quad moves to a new centre and is rebuilt upright at its original size. The centre
 * mapping sends (x, y) to about (-y, -x). A line running right therefore becomes a column running
 * down, and each following line lands in a column further right.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VerticalText : Text
{
    public enum LetterType
    {
        chinese,
        english
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        if (toFill == null)
        {
            return;
        }

        base.OnPopulateMesh(toFill);

        List<UIVertex> verts = new List<UIVertex>();
        toFill.GetUIVertexStream(verts);

        UIVertex[] v = verts.ToArray();

        // The stream holds two triangles, or six vertices, per glyph quad, so i steps from one
        // quad to the next.
        for (int i = 0; i < v.Length; i += 6)
        {
            // Half the height comes from vertices 1 and 2 and half the width from vertices 0 and
            // 1; the centre is the midpoint of diagonal corners 0 and 2.
            float offsetY = Mathf.Abs(v[i + 1].position.y - v[i + 2].position.y) / 2.0f;
            float offsetX = Mathf.Abs(v[i + 1].position.x - v[i].position.x) / 2.0f;

            Vector3 center = (v[i].position + v[i + 2].position) / 2;

            float radian = Mathf.PI / 2f;
            Matrix4x4 rotation = new Matrix4x4();
            rotation.SetRow(0, new Vector4(Mathf.Cos(radian), -Mathf.Sin(radian), 0, 0));
            rotation.SetRow(1, new Vector4(Mathf.Sin(radian), Mathf.Cos(radian), 0, 0));
            rotation.SetRow(2, new Vector4(0, 0, 1, 0));
            rotation.SetRow(3, new Vector4(0, 0, 0, 1));

            float radian2 = -Mathf.PI;
            Matrix4x4 rotation2 = new Matrix4x4();
            rotation2.SetRow(0, new Vector4(Mathf.Cos(radian2), 0, Mathf.Sin(radian2), 0));
            rotation2.SetRow(1, new Vector4(0, 1, 0, 0));
            rotation2.SetRow(2, new Vector4(-Mathf.Sin(radian2), 0, Mathf.Cos(radian2), 0));
            rotation2.SetRow(3, new Vector4(0, 0, 0, 1));

            float radian3 = -Mathf.PI;
            Matrix4x4 rotation3 = new Matrix4x4();
            rotation3.SetRow(0, new Vector4(1, 0, 0, 0));
            rotation3.SetRow(1, new Vector4(0, Mathf.Cos(radian3), -Mathf.Sin(radian3), 0));
            rotation3.SetRow(2, new Vector4(0, Mathf.Sin(radian3), Mathf.Cos(radian3), 0));
            rotation3.SetRow(3, new Vector4(0, 0, 0, 1));

            // rotation2 maps (x, y, z) to (-x, y, -z), and rotation then maps (x, y) to (-y, x),
            // so (10, -20) becomes (20, -10). The results are approximate because the sines are
            // floats.
            center = (rotation * rotation2).MultiplyVector(center);

            // The corners are written upright in triangle order, with only positions changed, so
            // UVs and colours are kept. The edited v entries are copied back into verts, which the
            // mesh is rebuilt from.
            v[i].position = center + new Vector3(-offsetX, offsetY, 0);
            v[i + 1].position = center + new Vector3(offsetX, offsetY, 0);
            v[i + 2].position = center + new Vector3(offsetX, -offsetY, 0);
            v[i + 3].position = center + new Vector3(offsetX, -offsetY, 0);
            v[i + 4].position = center + new Vector3(-offsetX, -offsetY, 0);
            v[i + 5].position = center + new Vector3(-offsetX, offsetY, 0);

            verts[i] = v[i];
            verts[i + 1] = v[i + 1];
            verts[i + 2] = v[i + 2];
            verts[i + 3] = v[i + 3];
            verts[i + 4] = v[i + 4];
            verts[i + 5] = v[i + 5];
        }

        toFill.Clear();
        toFill.AddUIVertexTriangleStream(verts);
    }
}
