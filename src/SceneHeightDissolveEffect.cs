/*
 * Applies one height-based dissolve threshold to every material under this object whose shader has
 * the dissolve property. Values are written each frame while _isActive is true. Unlike
 * HeightDissolveEffect, _threshold is not read from any material; it is used as given, plus this
 * object's world y.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneHeightDissolveEffect : MonoBehaviour
{
    public float _threshold;
    public bool _isReverse = false;
    public bool _isActive;
    private List<Material> _mats = null;
    private List<HeightDissolveEffect> _hdes = null;

    private bool _isDissolveObj = false;

    void Start()
    {
        _isActive = false;
        _mats = new List<Material>();
        _hdes = new List<HeightDissolveEffect>();
        MeshRenderer[] mr = GetComponentsInChildren<MeshRenderer>();
        for(int i=0; i< mr.Length;++i)
        {
            // renderer.materials returns per-renderer instances, which is why OnDestroy destroys
            // the collected ones.
            Material[] mats = mr[i].materials;
            for(int j=0;j<mats.Length;++j)
            {
                if(mats[j].HasProperty("_DissolveThreshold"))
                {
                    _mats.Add(mats[j]);
                }

            }
        }

    }

    // The material copies made in Start go with the effect.
    void OnDestroy()
    {
        // _mats is null if the object is destroyed before Start runs.
        if (_mats == null) return;
        for(int i=0;i< _mats.Count;++i)
        {
            Destroy(_mats[i]);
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
        for(int i=0;i< _mats.Count;++i)
        {
            // Every material gets the same value, based on this parent object's height and not on
            // each child's own position.
            _mats[i].SetFloat("_DissolveThreshold", t + gameObject.transform.position.y);
            _mats[i].SetFloat("_DissolveReverse", _isReverse ? 1.0f : 0.0f);
        }
    }
}
