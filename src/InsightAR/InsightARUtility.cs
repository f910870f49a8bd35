/*
 * Converts native anchor data into Unity-side anchors and places plane GameObjects from them.
 * CreatePlaneInScene clones the prefab stored by InitializePlanePrefab, or creates an empty
 * GameObject, and both creation and updates copy an anchor's center, rotation and extent into
 * local position, rotation and scale. The plane conversion rebuilds a 4x4 matrix and extracts its
 * rotation, while the hit conversion keeps only the translation column.
 */
using UnityEngine;

using System.Linq;
using System.Diagnostics;

using DebugEx = UnityEngine.Debug;

namespace InsightAR
{
    public class InsightARUtility
    {
        private MeshCollider meshCollider;
        private MeshFilter meshFilter;

        private static GameObject planePrefab = null;
        static public void InitializePlanePrefab(GameObject go)
        {
            planePrefab = go;
        }



        static public GameObject CreatePlaneInScene(InsightARPlaneAnchor arPlaneAnchor)
        {
            GameObject _plane = null;

            // InitializePlanePrefab must run before the first anchor arrives; otherwise planes are
            // created as empty GameObjects with only a Transform.
            if (planePrefab != null)
            {
                _plane = GameObject.Instantiate(planePrefab);
                _plane.transform.localScale = Vector3.one;
                _plane.transform.localPosition = Vector3.zero;
                _plane.transform.localRotation = Quaternion.identity;
            }
            else
            {
                _plane = new GameObject();
            }

            _plane.name = arPlaneAnchor.identifier;
            return UpdatePlaneWithAnchorTransform(_plane, arPlaneAnchor);
        }

        static public GameObject UpdatePlaneWithAnchorTransform(GameObject plane, InsightARPlaneAnchor arPlaneAnchor)
        {
            if (plane == null)
            {
                return null;
            }

            plane.transform.localPosition = arPlaneAnchor.center;
            plane.transform.localRotation = arPlaneAnchor.rotation;
            // Extent is used directly as scale, so an extent of (2, 0, 3) gives localScale (2, 0,
            // 3). For a plane with no parent, local values equal world values.
            plane.transform.localScale = arPlaneAnchor.extent;

            return plane;
        }

        public static void SetColumn(ref Matrix4x4 mat, int i, InsightARVector4 ivect)
        {
            Vector4 c = new Vector4(ivect.x, ivect.y, ivect.z, ivect.w);
            mat.SetColumn(i, c);
        }

        public static Vector3 GetPosition(Matrix4x4 matrix)
        {
            // Column 3 holds the translation, and the Vector4 converts to Vector3 by dropping w,
            // so (1, 2, 3, 1) gives (1, 2, 3).
            return matrix.GetColumn(3);
        }

        public static Quaternion GetRotation(Matrix4x4 matrix)
        {
            return QuaternionFromMatrix(matrix);
        }

        ///    Extract rotation quaternion from transform matrix.
        static private Quaternion QuaternionFromMatrix(Matrix4x4 m)
        {

            Quaternion q;
            q = new Quaternion();
            // Each magnitude comes from the diagonal. Max(0, ...) keeps rounding from giving a
            // negative root, and w stays non-negative. For a 90-degree turn about z (m00 = m11 =
            // 0, m22 = 1, m10 = 1, m01 = -1), this gives w = z ≈ 0.707 and x = y = 0.
            q.w = Mathf.Sqrt(Mathf.Max(0, 1 + m[0, 0] + m[1, 1] + m[2, 2])) / 2;
            q.x = Mathf.Sqrt(Mathf.Max(0, 1 + m[0, 0] - m[1, 1] - m[2, 2])) / 2;
            q.y = Mathf.Sqrt(Mathf.Max(0, 1 - m[0, 0] + m[1, 1] - m[2, 2])) / 2;
            q.z = Mathf.Sqrt(Mathf.Max(0, 1 - m[0, 0] - m[1, 1] + m[2, 2])) / 2;
            // Signs come from the off-diagonal differences. The result is a unit quaternion only
            // when the upper 3x3 is a pure rotation, since scale changes the diagonal.
            q.x *= Mathf.Sign(q.x * (m[2, 1] - m[1, 2]));
            q.y *= Mathf.Sign(q.y * (m[0, 2] - m[2, 0]));
            q.z *= Mathf.Sign(q.z * (m[1, 0] - m[0, 1]));
            return q;
        }

        static public InsightARPlaneAnchor GetPlaneAnchorFromAnchorData(InsightARAnchorData anchor)
        {
            InsightARPlaneAnchor renderAnchor = new InsightARPlaneAnchor();
            renderAnchor.identifier = System.Runtime.InteropServices.Marshal.PtrToStringAuto(anchor.identifier);

            Matrix4x4 m = new Matrix4x4();
            // Only the rotation is taken from this matrix; the position comes from center below,
            // not from column 3.
            m.SetColumn(0, new UnityEngine.Vector4(anchor.transform.column0.x, anchor.transform.column0.y, anchor.transform.column0.z, anchor.transform.column0.w));
            m.SetColumn(1, new UnityEngine.Vector4(anchor.transform.column1.x, anchor.transform.column1.y, anchor.transform.column1.z, anchor.transform.column1.w));
            m.SetColumn(2, new UnityEngine.Vector4(anchor.transform.column2.x, anchor.transform.column2.y, anchor.transform.column2.z, anchor.transform.column2.w));
            m.SetColumn(3, new UnityEngine.Vector4(anchor.transform.column3.x, anchor.transform.column3.y, anchor.transform.column3.z, anchor.transform.column3.w));
            renderAnchor.rotation = InsightARUtility.GetRotation(m);

            renderAnchor.extent = new Vector3(anchor.extent.x, anchor.extent.y, anchor.extent.z);
            renderAnchor.center = new Vector3(anchor.center.x, anchor.center.y, anchor.center.z);

            renderAnchor.isValid = anchor.isValid;

            return renderAnchor;
        }


        static public InsightARUserHitAnchor GetUserHitAnchorFromAnchorData(InsightARAnchorData anchor)
        {
            InsightARUserHitAnchor userHitAnchor = new InsightARUserHitAnchor();

            // A zero pointer leaves identifier at its default instead of being decoded.
            if (anchor.identifier != System.IntPtr.Zero)
            {
               userHitAnchor.identifier = System.Runtime.InteropServices.Marshal.PtrToStringAuto(anchor.identifier);
            }
            
            // Only translation is kept from the matrix; the hit anchor gets no rotation.
            userHitAnchor.position = new Vector3(anchor.transform.column3.x, anchor.transform.column3.y, anchor.transform.column3.z);
            userHitAnchor.isValid = anchor.isValid;

            return userHitAnchor;
        }
    }
}
