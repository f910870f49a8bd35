using UnityEngine;

public class WaterFadeRadius : MonoBehaviour {
	private Material _mat;

	/// <summary>
	/// The mask is centred on this object's position; its radius and fade width are sent to the
	/// material each frame.
	/// </summary>
	public float _maskRadius = 0.7f;
	public float _maskFadeWidth = 0.5f;

	// Use this for initialization
	void Start () {
		_mat = gameObject.GetComponent<MeshRenderer>().material;
	}
	
	// Update is called once per frame
	void Update () {
		if (_mat != null && gameObject != null) {
			_mat.SetVector("_MaskPos", gameObject.transform.position);
			_mat.SetFloat("_MaskRadius", _maskRadius);
			_mat.SetFloat("_MaskFadeWidth", _maskFadeWidth);
		}

		
	}
}
