using UnityEngine;

public class DLevel8BridgeDissolve : MonoBehaviour {
	private Material _mat;

	// Use this for initialization
	void Start () {
		_mat = gameObject.GetComponent<MeshRenderer>().material;

	}

	// Update is called once per frame
	void Update () {
		// Sets the dissolve direction on the renderer's own material copy every frame, so it
		// follows the object's rotation.
		_mat.SetVector("_DissolveVec", - gameObject.transform.right);
	}
}
