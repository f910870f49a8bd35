/*
 * Turns logical HoloKit button states into level actions each frame. It asks the game manager for
 * the current key point and shares it with ProgressBar. While left or right is held, it rotates
 * the scene. On a fresh press of button A, it fires the mechanism delegate. Once A has been held
 * for _toplogoPressTime seconds, it clicks the current key point's progress bar and finishes that
 * step when the bar reports done. Each action is gated by a bit in _controlMode.
 */
using UnityEngine;

public class HoloLevelPlayController : MonoBehaviour {
	public delegate void MechanismInput();
	public delegate void TriggerBtnInput();

	/// <summary>
	/// Values combine with bitwise OR; ENABLE_ALL (0x0F) sets the three defined bits plus 0x08.
	/// </summary>
	[System.Flags]
	public enum HoloLevelPlayControlMode {
		ENABLE_NONE = 0x00,
		ENABLE_ROTATE_SCENE = 0x01,
		ENABLE_MECH_INPUT = 0x02,
		ENABLE_TRIGGER_INPUT = 0x04,
		ENABLE_ALL = 0x0F
	}

	public MechanismInput _mechenismInputDelegate;
	public TriggerBtnInput _triggerBtnInput;

	private static HoloLevelPlayController _instance;
	public static HoloLevelPlayController Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<HoloLevelPlayController>();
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
		// Awake resets the mode to ENABLE_ALL, overriding any inspector value.
		_controlMode = HoloLevelPlayControlMode.ENABLE_ALL;
	}


	public HoloLevelPlayControlMode _controlMode;
	// 场景旋转速度
	public float _sceneRotateSpeed = 90;
	// 顶部触发按钮的持续按点击的该时长执行触发逻辑
	public float _toplogoPressTime = 1f;

	private TriggerUIManager _trigerMgr;

	// Use this for initialization
	void Start () {
		// ClickManager.Instance must exist by Start; each later fresh press of A then calls its
		// OnHoloKitClick.
		_mechenismInputDelegate += ClickManager.Instance.OnHoloKitClick;
	}
	
	// Update is called once per frame
	void Update () {

		// -1 means no key point; it stays -1 on level 0, so the hold-trigger branch does nothing
		// there.
		int curPoint = -1;
		if (GameManager.instance.curLevel != 0) {
			GameManager.instance.onCalEffectPercent(out curPoint);
		}
		ProgressBar.CurKeyPointID = curPoint; 

		bool enableControl = true;

		if (!enableControl) {
			return;
		}
		if (HoloLogicBtnManager.Instance.GetKeyStayDown(HoloLogicBtnManager.HoloInputLogicBtn.LEFT) &&
			(_controlMode & HoloLevelPlayControlMode.ENABLE_ROTATE_SCENE) != 0) {
			// Left rotates by +speed·deltaTime and right by the negative; with the default 90 at
			// 60 fps, that is 1.5 per frame.
			SceneLoader.Instance.DoRotateScene(_sceneRotateSpeed * Time.deltaTime);
		}

		if (HoloLogicBtnManager.Instance.GetKeyStayDown(HoloLogicBtnManager.HoloInputLogicBtn.RIGHT) &&
			(_controlMode & HoloLevelPlayControlMode.ENABLE_ROTATE_SCENE) != 0) {
			SceneLoader.Instance.DoRotateScene(-_sceneRotateSpeed * Time.deltaTime);
		}

		if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA) &&
			(_controlMode & HoloLevelPlayControlMode.ENABLE_MECH_INPUT) != 0) {
			_mechenismInputDelegate();
		}

		// Once the hold time passes the threshold, this test stays true on every frame A remains
		// held, so OnClick is called each of those frames.
		if (HoloLogicBtnManager.Instance.GetKeyStayDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA) &&
			HoloLogicBtnManager.Instance.GetKeyPressedTime(HoloLogicBtnManager.HoloInputLogicBtn.BTNA) >= _toplogoPressTime &&
			(_controlMode & HoloLevelPlayControlMode.ENABLE_TRIGGER_INPUT) != 0) {
			// 检测是否完成
			if (curPoint != -1) {
				bool isFinished = GameManager.instance.triggerObjs[curPoint].GetComponent<ProgressBar>().OnClick();
				if (isFinished) {
					GameManager.instance.curLevelManager.FinishStep(curPoint);
				}
			}
		}
	}

	/// <summary>
	/// Replaces the whole mask; combine flags with | to enable several at once.
	/// </summary>
	public void SetControlMode(HoloLevelPlayControlMode mode) {
		_controlMode = mode;
	}


}
