using UnityEngine;

public class DLevel02PuzzleDissolve : MonoBehaviour
{
	public Material _mat;
	public float _upDist;
	public float _rightDist;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Sent every frame so the dissolve follows the object as it moves and turns.
		_mat.SetVector("_AnchorPos", transform.position);
		_mat.SetVector("_UpVec", transform.up.normalized);
		_mat.SetVector("_RightVec", transform.right.normalized);
		_mat.SetFloat("_UpDist", _upDist);
		_mat.SetFloat("_RightDist", _rightDist);
	}
}
