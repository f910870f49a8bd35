/*
 * Turns this object horizontally toward the camera, but only once the camera moves more than
 * SceneLen sideways past either end. Scene sliding is disabled while this object exists and
 * re-enabled on destroy.
 */
using UnityEngine;

public class DLevel01FaceToCamera : MonoBehaviour
{
	public float SceneLen;
	public float ZOffset;
	public GameObject childA, childB;

	public bool DirReverse;	// 朝内转

	private Transform _camTransform;

	// Use this for initialization
	void Start ()
	{
		SceneLoader.Instance.EnableSlide = false;
		_camTransform = Camera.main.transform;
	}

	// Update is called once per frame	
	void Update ()
	{
		int impactX = DirReverse ? -1 : 1;

		Vector3 v = _camTransform.position - transform.position;
		// Projections of the camera offset on the sign-adjusted right and forward axes; a camera
		// behind the ZOffset plane flips this object 180 degrees.
		float prjX = Vector3.Dot(v, transform.right*impactX), prjForward = Vector3.Dot(v, transform.forward*impactX);
		if (prjForward < ZOffset)
		{
			transform.forward = -transform.forward;
		}

		if (prjX > SceneLen)
		{
			v = _camTransform.position - (transform.position + transform.right.normalized*impactX*SceneLen);
		}
		else if (prjX < -SceneLen)
		{
			v = _camTransform.position - (transform.position - transform.right.normalized*impactX*SceneLen);
		}
		else
		{
			return;
		}

		v.y = 0;
		transform.forward = v * impactX;
	}

	private void OnDestroy()
	{
		SceneLoader.Instance.EnableSlide = true;
	}
}
