/*
 * Keeps this object under the camera in x and z, and keeps a bubble at a fixed offset from the
 * camera. Start adds a distortion effect and, if needed, a post-processing stack to the main
 * camera, and turns the camera's Bloom off. OnDestroy removes the added components and turns Bloom
 * back on.
 */
using UnityEngine;

using UnityEngine.PostProcessing;
using UnityStandardAssets.ImageEffects;

public class DLevel06CamFollow : MonoBehaviour
{
	public GameObject Bubble;
	public Vector3 BubbleOffset;
	public PostProcessingProfile profile;

	private GameObject _camGo;
	/// <summary>
	/// Set only when Start adds the behaviour itself; if the camera already had one, this stays
	/// null.
	/// </summary>
	private PostProcessingBehaviour _postProcStack;
	public Material PostProcMat;
	private DistortionPostProcess _postProcDistorition;
	private Bloom _bloom;

	// Use this for initialization
	void Start ()
	{
		_camGo = Camera.main.gameObject;
		if (_camGo.GetComponent<PostProcessingBehaviour>() == null)
		{
			_postProcStack = _camGo.AddComponent<PostProcessingBehaviour>();
			_postProcStack.profile = profile;
			_postProcStack.enabled = true;
		}

		_postProcDistorition = _camGo.AddComponent<DistortionPostProcess>();
		_postProcDistorition.material = PostProcMat;
		_postProcDistorition.intensity = 20;
		_postProcDistorition.offsetX = 0f;
		_postProcDistorition.offsetY = 0f;
		_postProcDistorition.scaleX = 1.5f;
		_postProcDistorition.scaleY = 1.5f;
		_postProcDistorition.speedX = 0.08f;
		_postProcDistorition.speedY = 0;

		_bloom = _camGo.GetComponent<Bloom>();
		_bloom.enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Fetches the main camera again if the cached one has been destroyed.
		if (_camGo == null)
		{
			_camGo = Camera.main.gameObject;
		}
		Vector3 tPos = this.gameObject.transform.position;
		tPos.x = _camGo.transform.position.x;
		tPos.z = _camGo.transform.position.z;
		this.gameObject.transform.position = tPos;
		Bubble.transform.position = _camGo.transform.position + BubbleOffset;
	}

	void OnDestroy()
	{
		GameObject.DestroyImmediate(_postProcStack);
		GameObject.DestroyImmediate(_postProcDistorition);
	    _bloom.enabled = true;
	}
}
