// Stand-in for the Unity Standard Assets image-effect bases (PostEffectsBase, ImageEffectBase,
// ImageEffects, Bloom; Unity is not on this machine): every effect is supported, materials are
// made from the effect's shader, a distortion hands its values to the material; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour
    {
        protected bool isSupported = true;

        public virtual bool CheckResources() { return isSupported; }

        // Every effect is supported here.
        protected void CheckSupport(bool needDepth) { isSupported = true; }

        // The material kept if it is made from this shader, else a new one; without a shader the
        // effect turns itself off.
        protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
        {
            if (s == null)
            {
                Debug.Log("Missing shader in " + ToString());
                enabled = false;
                return null;
            }
            if (m2Create != null && m2Create.shader == s) return m2Create;
            Material m = new Material(s);
            m.hideFlags = HideFlags.DontSave;
            return m;
        }

        protected void ReportAutoDisable()
        {
            Debug.LogWarning("The image effect " + ToString() + " has been disabled as it is not supported here.");
        }
    }

    public class Bloom : PostEffectsBase { }

    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        Material _material;

        protected Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material(shader);
                    _material.hideFlags = HideFlags.HideAndDontSave;
                }
                return _material;
            }
        }
    }

    public static class ImageEffects
    {
        // The twist's centre and radius, and its angle in radians, go to the material.
        public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
        {
            material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
            material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
            Graphics.Blit(source, destination, material);
        }
    }
}
