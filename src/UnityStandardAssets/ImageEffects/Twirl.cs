using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Camera image effect that sends each rendered frame through ImageEffects.RenderDistortion. It
    /// uses the effect material, an angle limited to 0–360 in the inspector, and a center and
    /// radius defaulting to (0.5, 0.5) and (0.3, 0.3).
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("Image Effects/Displacement/Twirl")]
    public class Twirl : ImageEffectBase
    {
        public Vector2 radius = new Vector2(0.3f, 0.3f);
        [Range(0.0f, 360.0f)]
        public float angle = 50f;
        public Vector2 center = new Vector2(0.5f, 0.5f);

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            ImageEffects.RenderDistortion(material, source, destination, angle, center, radius);
        }
    }
}
