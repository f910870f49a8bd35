/*
 * Keeps one renderer's dissolve amount in step with the public _threshold field. The starting
 * value is read from the material, and the value is written back every frame.
 */
using UnityEngine;

public class DissolveEffect : MonoBehaviour
{
    public float _threshold;
    public bool _isReverse=false;
    private Material _mat = null;

    private bool _isDissolveObj = false;

    void Start ()
    {
        // Reading renderer.material gives this object its own material instance, so changes affect
        // only this mesh.
        _mat = GetComponent<MeshRenderer>().material;
        // Without this shader property, the component stays inert.
        _isDissolveObj = _mat.HasProperty("_DissolveThreshold");
        if (_isDissolveObj)
        {
            _threshold = _mat.GetFloat("_DissolveThreshold");
        }
    }

    void Update () {
        // Writing every frame lets inspector or animation edits to _threshold and _isReverse show
        // at once.
        SetDissolveThreshold(_threshold);
    }

    private void SetDissolveThreshold(float t)
    {
        if(_isDissolveObj)
        {
            _mat.SetFloat("_DissolveThreshold"  , t);
            _mat.SetFloat("_DissolveReverse"    , _isReverse?1.0f :0.0f);
        }
    }
}
