/*
 * Keeps a single gaze cursor. While HoloKit mode is on, it sits a fixed distance in front of the
 * eye center and faces along the gaze. Its frame shrinks one step per frame toward a minimum while
 * button A is held, and grows back to its initial scale when A is released. Show and Hide toggle
 * the point and frame objects and record visibility, and the cursor survives scene loads.
 */
using UnityEngine;

public class HoloKitCursor : MonoBehaviour {

	private static HoloKitCursor _instance;
	public static HoloKitCursor Instance {
		get {
			if (_instance == null) {
				// When no instance has registered yet, the scene's cursor is looked up (null when
				// there is none).
				_instance = FindObjectOfType<HoloKitCursor>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// A second cursor destroys its own object, so the first one registered stays the instance.
	/// </summary>
	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(this.gameObject);
			return;
		}
		_instance = this;
	}

	public GameObject Point;
	public GameObject Frame;

	private bool _isVisible;


	public Transform _frame;
	private Vector3 _frameInitScale;

	private Vector3 _initialScale;
	
	// 方框的缩放比
	public float _frameSmallFactor = 0.5f;
	public float _tweenSpeed = 0.1f;

	public float _rayDistance = 10;
	
	public bool Visible {
		get {
			return _isVisible;
		}
	}

	// Use this for initialization
	void Start () {
		// Scales are captured once here; Update clamps the frame against _frameInitScale.
		_frameInitScale = _frame.localScale;
		_initialScale = this.transform.localScale;
		DontDestroyOnLoad(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if (!HoloModeSwitch.Instance.InHoloKitMode) {
			return;
		}
		var ec = HoloKit.HoloKitCameraRigController.Instance.CurrentEyeCenter;
		var ray = new Ray(ec.position, ec.forward);

		// With _rayDistance 10, the cursor sits 10 units along the gaze from the eye center.
		this.transform.position = ec.position + (ec.forward.normalized * _rayDistance);
		this.transform.localScale = _initialScale;

		// 方向对齐
		this.transform.forward = ec.forward;

		if (HoloLogicBtnManager.Instance.GetKeyStayDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA)) {
			// Example: initial x scale 1, factor 0.5 and speed 0.1 give 0.9, 0.8 … 0.5 over five
			// frames of holding A, then the scale stays clamped. Steps are per frame, not scaled
			// by deltaTime, and only the x component is tested.
			var cur = _frame.localScale - Vector3.one * _tweenSpeed;
			if (cur.x < _frameSmallFactor * _frameInitScale.x) {
				_frame.localScale = _frameSmallFactor * _frameInitScale;
			}
    		else {
				_frame.localScale = cur;
			}
		}
		else {
			// On release, the frame grows by the same step until x would exceed the initial size,
			// then snaps to it.
			var cur = _frame.localScale + Vector3.one * _tweenSpeed;
			if (cur.x > _frameInitScale.x) {
				_frame.localScale = _frameInitScale;
			}
    		else {
				_frame.localScale = cur;
			}
		}	
	}

	public void Hide() {
		Point.SetActive(false);
		Frame.SetActive(false);
		_isVisible = false;
	}

	public void Show() {
		Point.SetActive(true);
		Frame.SetActive(true);
		_isVisible = true;
	}

}
