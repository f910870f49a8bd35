/*
 * Switches the app between HoloKit stereo mode and normal phone mode. Start subscribes the camera
 * and input handlers to the open and close actions, then closes the mode, so play begins in video
 * see-through with touch control. Opening sets the camera rig to HoloKit see-through, shows or
 * creates the gaze cursor, enables the logic button manager and play controller on this object,
 * and disables ClickManager control. Closing reverses these steps in the opposite order.
 */
using UnityEngine;

public class HoloModeSwitch : MonoBehaviour {
	private static HoloModeSwitch _instance;
	public static HoloModeSwitch Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<HoloModeSwitch>();
			}
			return _instance;
		}
	}
	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(this.gameObject);
			return;
		}
		_instance = this;
	}

	// Camera, LogicInput, BooleanInput
	public HoloKit.HoloKitCameraRigController _camController;
	public GameObject _cursor;
	private HoloLevelPlayController _playController;
	private HoloLogicBtnManager _inputManager;

	public Canvas _fog;

	public System.Action OpenHoloKitModeAction;
	public System.Action CloseHoloKitModeAction;

	/// <summary>
	/// Starts true, but the CloseHoloKitMode call in Start sets it false; before Start runs,
	/// InHoloKitMode reports true.
	/// </summary>
	bool _holoModeOn = true;

	public Camera _uiCamera;

	public bool InHoloKitMode {
		get {
			return _holoModeOn;
		}
	}

	// Use this for initialization
	void Start () {
		// Both components are looked up on this same object, not found elsewhere in the scene.
		_playController = GetComponent<HoloLevelPlayController>();
		_inputManager = GetComponent<HoloLogicBtnManager>();

		OpenHoloKitModeAction += OpenCameraHoloKitMode;
		OpenHoloKitModeAction += OpenInputHoloKitMode;
        

		CloseHoloKitModeAction += CloseInputHoloKitMode;
		CloseHoloKitModeAction += CloseCameraHoloKitMode;

        CloseHoloKitMode();
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}

	public void OpenHoloKitMode() {
		// The flag is set only when handlers exist, so a call before Start leaves the mode
		// unchanged.
		if (OpenHoloKitModeAction != null) {
			OpenHoloKitModeAction();
			_holoModeOn = true;
		}
        else {
            Debug.Log("FUCK ACTION NULL!");
        }
	}

	public void CloseHoloKitMode() {
		// Relies on Start having subscribed the close handlers first.
		CloseHoloKitModeAction();
		_holoModeOn = false;
	}

	private void OpenInputHoloKitMode() {
		
		_inputManager.enabled = true;
		_playController.enabled = true;
		ClickManager.Instance.DisableControl();
        Debug.Log("FUCK OpenInputHoloKitMode");
	}

	private void CloseInputHoloKitMode() {
		_playController.enabled = false;
		_inputManager.enabled = false;
		ClickManager.Instance.EnableControl();
        Debug.Log("FUCK CloseInputHoloKitMode");
	}

	private void OpenCameraHoloKitMode() {

        Debug.Log("FUCK OpenCameraHoloKitMode 1" + _camController);
        _camController.SeeThroughMode = HoloKit.SeeThroughMode.HoloKit;

        Debug.Log("FUCK OpenCameraHoloKitMode 2" + _cursor);
        // The first open creates the cursor from the prefab when none is assigned and keeps it in
        // _cursor, so later opens only re-show it.
        if (_cursor == null) {
			_cursor = GameObject.Instantiate(GameManager.instance.gazeCursorPrefab);
		}
        else {
			_cursor.SetActive(true);
		}

        Debug.Log("FUCK OpenCameraHoloKitMode 3");

    }

	private void CloseCameraHoloKitMode() {
        Debug.Log("FUCK CloseCameraHoloKitMode 1" + _cursor);
        if (_cursor != null) {
			_cursor.SetActive(false);
		}

        Debug.Log("FUCK CloseCameraHoloKitMode 2" + _camController);
        _camController.SeeThroughMode = HoloKit.SeeThroughMode.Video;

        Debug.Log("FUCK CloseCameraHoloKitMode 3");
    }	

	
}
