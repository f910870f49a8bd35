using UnityEngine;
namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Camera image effect, also active in edit mode, that sends each rendered frame through
    /// ImageEffects.RenderDistortion. Its angle is unlimited, and center and radius default to
    /// (0.5, 0.5) and (0.4, 0.4).
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("Image Effects/Displacement/Vortex")]
    public class Vortex : ImageEffectBase
    {
        public Vector2 radius = new Vector2(0.4f, 0.4f);
        public float angle = 50;
        public Vector2 center = new Vector2(0.5f, 0.5f);
        // Called by camera to apply image effect
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            ImageEffects.RenderDistortion(material, source, destination, angle, center, radius);
        }
    }
}
