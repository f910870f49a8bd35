/*
 * When a level starts, sets up the main camera: it adds a post-processing stack with the assigned
 * profile if the camera has none, adds a distortion effect with fixed parameters, and turns off
 * the camera's Bloom. OnDestroy removes the components that were added and turns Bloom back on.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityStandardAssets.ImageEffects;

public class DLevel10PostProc : MonoBehaviour {

	public PostProcessingProfile Profile;

	private GameObject _camGo;

	private PostProcessingBehaviour _postProcStack;
	public Material DistoritionMat;
	private DistortionPostProcess  _postProcDistorition;
	private Bloom _bloom;

	// Use this for initialization
	void Start () {
		_camGo = Camera.main.gameObject;
		// When the camera already has a stack, it is not stored in _postProcStack, so OnDestroy
		// leaves that stack in place.
		if (_camGo.GetComponent<PostProcessingBehaviour>() == null) {
			_postProcStack = _camGo.AddComponent<PostProcessingBehaviour>();
			_postProcStack.profile = Profile;
			_postProcStack.enabled = true;
		}

		_postProcDistorition = _camGo.AddComponent<DistortionPostProcess>();
		_postProcDistorition.material = DistoritionMat;
		_postProcDistorition.intensity = 20f;
		_postProcDistorition.offsetX = 0f;
		_postProcDistorition.offsetY = 0f;
		_postProcDistorition.scaleX = 1.5f;
		_postProcDistorition.scaleY = 1.5f;
		_postProcDistorition.speedX = 0.08f;
		_postProcDistorition.speedY = 0f;

		// The main camera must carry a Bloom component; OnDestroy re-enables the same one.
		_bloom = _camGo.GetComponent<Bloom>();
		_bloom.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnDestroy() {
		Destroy(_postProcStack);
		Destroy(_postProcDistorition);
		_bloom.enabled = true;
	}
}
