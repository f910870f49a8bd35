using UnityEngine;

/// <summary>
/// Camera effect: draws the camera image through its material, which warps it by intensity with a
/// pattern scaled by (scaleX, scaleY) and scrolled from (offsetX, offsetY) at (speedX, speedY) a
/// second. DLevel06CamFollow and DLevel10PostProc add it to the main camera.
/// </summary>
public class DistortionPostProcess : MonoBehaviour
{
    public Material material;
    public float intensity;
    public float offsetX;
    public float offsetY;
    public float scaleX = 1.0f;
    public float scaleY = 1.0f;
    public float speedX;
    public float speedY;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (material == null)
        {
            Graphics.Blit(source, destination);
            return;
        }
        material.SetFloat("_Intensity", intensity);
        material.SetVector("_Offset", new Vector4(offsetX + speedX * Time.time, offsetY + speedY * Time.time, 0, 0));
        material.SetVector("_Scale", new Vector4(scaleX, scaleY, 0, 0));
        Graphics.Blit(source, destination, material);
    }
}
