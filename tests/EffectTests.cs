// Visual effects: the effect components hand what they compute to the renderer
// stand-in; VerticalText turns a Text's glyphs into a column.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Frames advances the engine before each check, so both tests read what the components wrote
/// during their updates rather than at construction.
/// </summary>
public class EffectTests : World
{
    // OnPopulateMesh is protected, as in Unity; the canvas would call it.
    class VerticalTextProbe : VerticalText
    {
        /// <summary>
        /// OnPopulateMesh is reached here with a VertexHelper the test owns, so the emitted
        /// vertices can be read back directly.
        /// </summary>
        public void Populate(VertexHelper vh) { OnPopulateMesh(vh); }
    }

    [Fact]
    public void DissolvesHandTheirValuesToTheMaterials()
    {
        GameObject sweep = new GameObject("sweep");
        GlobalDissolve global = sweep.AddComponent<GlobalDissolve>();
        global.DissolveEffect = new GameObject("edge");
        global.DissolveThreshold = 3f;
        global.ViewDistance = 8f;
        sweep.transform.position = new Vector3(2f, 1f, 0f);
        // With this yaw, the expected _DissolveVec below has z 1 and x 0, and _DissolveAnchor
        // carries the position (2, 1, 0) with w 0.
        sweep.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));

        Material shared = new Material(Shader.Find("Custom/Dissolve"));
        shared.SetFloat("_DissolveThreshold", 0.25f);
        GameObject rock = new GameObject("rock");
        rock.AddComponent<MeshRenderer>().sharedMaterial = shared;
        DissolveEffect dissolve = rock.AddComponent<DissolveEffect>();
        // One frame runs before _threshold is changed and one after, so the material checks see a
        // value written on a later update and not only on the first.
        Frames(1);
        dissolve._threshold = 0.75f;
        Frames(1);

        // The globals carry the component's fields unchanged: 3 and 8 go in and come out as set.
        Assert.Equal(3f, Shader.GetGlobalFloat("_DissolveThreshold"));
        Assert.Equal(8f, Shader.GetGlobalFloat("_ViewDistance"));
        Vector4 direction = Shader.GetGlobalVector("_DissolveVec");
        Assert.Equal(1f, direction.z, 4);
        Assert.Equal(0f, direction.x, 4);
        Assert.Equal(new Vector4(2f, 1f, 0f, 0f), Shader.GetGlobalVector("_DissolveAnchor"));
        Assert.Equal(0f, global.DissolveEffect.transform.localPosition.x, 4);

        Material own = rock.GetComponent<MeshRenderer>().sharedMaterial;
        // The renderer now holds its own material, so the 0.75 threshold lands on the rock's copy
        // while the shared material keeps its 0.25.
        Assert.NotSame(shared, own);
        Assert.Equal(0.75f, own.GetFloat("_DissolveThreshold"));
        Assert.Equal(0f, own.GetFloat("_DissolveReverse"));
        Assert.Equal(0.25f, shared.GetFloat("_DissolveThreshold"));
    }

    [Fact]
    public void VerticalTextLaysGlyphsOutTopToBottom()
    {
        VerticalTextProbe caption = new GameObject("caption").AddComponent<VerticalTextProbe>();
        // A font size of 10 gives each glyph a 10 by 10 cell, which the size checks in the loop
        // rely on.
        caption.fontSize = 10;
        caption.text = "梦境中";

        VertexHelper vh = new VertexHelper();
        caption.Populate(vh);
        List<UIVertex> verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        // Three glyphs give 18 vertices: each quad is two triangles of six stream entries, with
        // entry 0 at the top left and entry 2 at the bottom right.
        Assert.Equal(18, verts.Count);
        for (int glyph = 0; glyph < 3; glyph++)
        {
            Vector3 topLeft = verts[glyph * 6].position, bottomRight = verts[glyph * 6 + 2].position;
            Assert.Equal(5f, (topLeft.x + bottomRight.x) / 2f, 3);
            // For example, glyph 1 is centred at x 5 and y -5 - 10 = -15, so glyphs stack downward
            // one font size apart.
            Assert.Equal(-5f - 10f * glyph, (topLeft.y + bottomRight.y) / 2f, 3);
            Assert.Equal(10f, bottomRight.x - topLeft.x, 3);
            Assert.Equal(10f, topLeft.y - bottomRight.y, 3);
        }
    }
}
