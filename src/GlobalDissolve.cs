/*
 * Publishes scene-wide dissolve settings to all shaders each frame, taking the direction and
 * anchor from this transform. It also moves an optional effect object to match the threshold.
 */
using UnityEngine;

public class GlobalDissolve : MonoBehaviour
{
    public float DissolveThreshold;
    public float ViewDistance;
    public float FadeInDist;
    public float OffsetScaler;
    public float RimWidth;

    public GameObject DissolveEffect;
    void Start () {
    }
    void Update () {
        SetGlobalDissolveParam();
        SetDissolveEffect();
    }

    private void SetGlobalDissolveParam()
    {
        // The dissolve direction is this object's left side, the negated right vector.
        Shader.SetGlobalVector("_DissolveVec", -this.transform.right.normalized);
        Shader.SetGlobalVector("_DissolveAnchor", this.transform.position);
        Shader.SetGlobalFloat("_DissolveThreshold", DissolveThreshold);
        Shader.SetGlobalFloat("_ViewDistance", ViewDistance);
        Shader.SetGlobalFloat("_FadeInDistance", FadeInDist);
        Shader.SetGlobalFloat("_OffsetScaler", OffsetScaler);
        Shader.SetGlobalFloat("_RimWidth", RimWidth);
    }
    private void SetDissolveEffect()
    {
        if(DissolveEffect == null)
        {
            return;
        }
        // Only x follows the threshold, and y and z are forced to 0. For example, threshold 3 with
        // local x 2 gives x = -3/1.5 + 2 = 0.
        DissolveEffect.transform.localPosition = new Vector3( - DissolveThreshold / 1.5f + transform.localPosition.x, 0, 0);
    }
}
