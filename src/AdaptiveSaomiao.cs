/*
 * Keeps the texture tiling of the listed objects in step with this object's scale. Start caches
 * each object's material, and Update copies the local X and Z scale into the tiling of both
 * texture slots whenever either changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdaptiveSaomiao : MonoBehaviour {

    public List<GameObject> _tilingObjs;

    private List<Material> _mats;
    private float oldX;
    private float oldY;




	void Start () {

        _mats = new List<Material>();
        for (int i = 0; i < _tilingObjs.Count; i++)
        {
            // Renderer.material hands back a per-renderer material instance, so the tiling change
            // reaches only these objects.
            _mats.Add(_tilingObjs[i].GetComponent<MeshRenderer>().material);
        }


        oldX = this.gameObject.transform.localScale.x;
        // The Z scale, not Y, feeds the second tiling axis: scale (2, 1, 3) gives tiling (2, 3).
        oldY = this.gameObject.transform.localScale.z;

	}

    void Update()
    {
        
        if (oldX!=this.gameObject.transform.localScale.x || oldY != this.gameObject.transform.localScale.z)
        {
            oldX = this.gameObject.transform.localScale.x;
            oldY = this.gameObject.transform.localScale.z;

            for (int i = 0; i < _mats.Count; i++)
            {
                _mats[i].SetTextureScale("_Maintex", new Vector2(oldX, oldY));
                _mats[i].SetTextureScale("_Mask", new Vector2(oldX, oldY));
            }


        }

    }
}
