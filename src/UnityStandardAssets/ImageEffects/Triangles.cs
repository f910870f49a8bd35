/*
 * Builds and caches meshes holding one triangle per cell of a width-by-height grid, split into
 * chunks of at most 21666 triangles. All three vertices of a triangle share the cell's position,
 * mapped into -1..1 with z = 1. Their uv corners (0,0), (1,0) and (0,1) tell them apart, and uv2
 * holds the cell's 0..1 coordinates. The meshes live in static fields and are reused while the
 * triangle count is unchanged; Cleanup destroys them.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    internal class Triangles
    {

        /// <summary>
        /// Shared by every caller; one cache for the whole process.
        /// </summary>
        static Mesh[] meshes = null;
        static int currentTris;

        /// <summary>
        /// Also false if any mesh was destroyed elsewhere, because Unity treats destroyed objects
        /// as null.
        /// </summary>
        static bool HasMeshes()
        {
            if (meshes == null)
                return false;

            for (int ai = 0; ai < meshes.Length; ai++)
            {
                if (meshes[ai] == null)
                    return false;
            }
            return true;
        }

        static void Cleanup()
        {
            // we want the meshes to stay the same across multiple calls
            // so we need to call this explicitly

            if (meshes == null)
                return;

            for (int ai = 0; ai < meshes.Length; ai++)
            {
                if (meshes[ai] != null)
                {
                    Object.DestroyImmediate(meshes[ai]);
                    meshes[ai] = null;
                }
            }
            meshes = null;
        }

        static Mesh[] GetMeshes(int totalWidth, int totalHeight)
        {
            // generate quad covering the near clipping plane (from the camera POV)

            if (HasMeshes() && currentTris == totalWidth * totalHeight)
                return meshes;

            // maximum triangles per mesh is 65535 / 3
            // Unity uses 16-bit indices for triangles
            // so it's 65535 vertices per mesh, and there's a 1:1
            // correspondence here since each tri has its own vertices
            int maxTris = 21666;

            int totalTris = totalWidth * totalHeight;
            currentTris = totalTris;

            // For example, 320 × 240 = 76800 triangles; 76800 / 21666 ≈ 3.54 rounds up to 4
            // meshes.
            int meshCount = Mathf.CeilToInt((1.0f * totalTris) / (1.0f * maxTris));

            // The meshes built for another size are destroyed first.
            Cleanup();
            meshes = new Mesh[meshCount];

            int tris = 0;
            int meshIndex = 0;
            for (tris = 0; tris < totalTris; )
            {
                // Every chunk is full except the last: 76800 − 3 × 21666 = 11802 triangles.
                int meshVerts = Mathf.FloorToInt(Mathf.Clamp(totalTris - tris, 0, maxTris));

                meshes[meshIndex] = GetMesh(meshVerts, tris, totalWidth, totalHeight);
                meshIndex++;

                tris += maxTris;
            }

            return meshes;
        }

        static Mesh GetMesh(int triCount, int triOffset, int totalWidth, int totalHeight)
        {
            var mesh = new Mesh();
            // DontSave keeps the mesh out of saved scenes and out of asset unloading, so only
            // Cleanup frees it.
            mesh.hideFlags = HideFlags.DontSave;
            var verts = new Vector3[triCount * 3];
            var uvs = new Vector2[triCount * 3];
            var uv1s = new Vector2[triCount * 3];
            var triangles = new int[triCount * 3];

            int tri;
            for (tri = 0; tri < triCount; tri++)
            {
                int i = tri * 3;
                // v is the global triangle index, so each chunk continues the grid where the
                // previous one stopped.
                int v = triOffset + tri;

                // Column over width and row over height: width 320, height 240, v = 645 gives
                // column 5, row 2, so dx = 0.015625 and dy ≈ 0.00833.
                float dx = Mathf.Floor(1.0f * (v % totalWidth)) / (1.0f * totalWidth);
                float dy = Mathf.Floor(1.0f * (v / totalWidth)) / (1.0f * totalHeight);

                // Maps 0..1 onto -1..1; dx = 0.015625 becomes x = −0.96875.
                var dv = new Vector3(dx * 2.0f - 1.0f, dy * 2.0f - 1.0f, 1.0f);
                verts[i] = dv;
                verts[i + 1] = dv;
                verts[i + 2] = dv;

                uvs[i] = new Vector2(0, 0);
                uvs[i + 1] = new Vector2(1, 0);
                uvs[i + 2] = new Vector2(0, 1);

                uv1s[i] = new Vector2(dx, dy);
                uv1s[i + 1] = new Vector2(dx, dy);
                uv1s[i + 2] = new Vector2(dx, dy);

                // Indices are sequential because no vertex is shared between triangles.
                triangles[i] = i;
                triangles[i + 1] = i + 1;
                triangles[i + 2] = i + 2;
            }

            mesh.vertices = verts;
            mesh.triangles = triangles;
            mesh.uv = uvs;
            mesh.uv2 = uv1s;

            return mesh;
        }

    }
}
