/*
 * Dissolves one mesh by height, with the threshold kept relative to the object's world y. The
 * material value therefore follows the object as it moves. Nothing is written until other code
 * sets _isActive.
 */
using UnityEngine;

public class HeightDissolveEffect : MonoBehaviour
{
    public float _threshold;
    public bool _isReverse = false;
    public bool _isActive;
    private Material _mat = null;

    private bool _isDissolveObj = false;

    void Start()
    {        
        _isActive = false;
        _mat = GetComponent<MeshRenderer>().material;
        _isDissolveObj = _mat.HasProperty("_DissolveThreshold");
        if (_isDissolveObj)
        {
            // Stored relative to height: a material value of 5 on an object at y 2 gives
            // _threshold 3.
            _threshold = _mat.GetFloat("_DissolveThreshold") - gameObject.transform.position.y;
        }
    }

    void Update()
    {
        if (_isActive)
        {
            SetDissolveThreshold(_threshold);
        }
    }

    private void SetDissolveThreshold(float t)
    {
        if (_isDissolveObj)
        {
            // The current height is added back, so with _threshold 3 an object that moves to y 4
            // gets 7.
            _mat.SetFloat("_DissolveThreshold", t + gameObject.transform.position.y);
            _mat.SetFloat("_DissolveReverse", _isReverse ? 1.0f : 0.0f);
        }
    }
}
