/*
 * Maps seven logical buttons onto pairs of HoloKit key codes, one code signalling a press and the
 * other a release, and keeps each button's pressed state and hold time. Callers index the list
 * with the HoloInputLogicBtn value, so the insertion order in Start must match the enum order.
 * LateUpdate advances every button's state after the frame's Update calls, and OnDisable clears it
 * so a hold does not carry over.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoloLogicBtnManager : MonoBehaviour {

	/// <summary>
	/// These values double as list indices: UP is 0 through BTNC at 6.
	/// </summary>
	public enum HoloInputLogicBtn {
		UP = 0,
		DOWN,
		LEFT,
		RIGHT,
		BTNA,
		BTNB,
		BTNC
	}

	private List<HoloButton> _btns;

	private static HoloLogicBtnManager _instance;
	public static HoloLogicBtnManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<HoloLogicBtnManager>();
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

	// Use this for initialization
	void Start () {
		// The Get methods index this list, so they need Start to have run; LateUpdate and
		// OnDisable check for null.
		_btns = new List<HoloButton>();

		// 对应4个Logic操作下左右中，记录每个对应操作是按下还是没有按下两种情况
		_btns.Add(new HoloButton(HoloKit.HoloKitKeyCode.A, HoloKit.HoloKitKeyCode.Q));
		_btns.Add(new HoloButton(HoloKit.HoloKitKeyCode.D, HoloKit.HoloKitKeyCode.C));
		_btns.Add(new HoloButton(HoloKit.HoloKitKeyCode.X, HoloKit.HoloKitKeyCode.Z));
		_btns.Add(new HoloButton(HoloKit.HoloKitKeyCode.W, HoloKit.HoloKitKeyCode.E));

		// This entry and the next two (the head trigger last) become BTNA, BTNB and BTNC, indices
		// 4 to 6.
		_btns.Add(new HoloButton(HoloKit.HoloKitKeyCode.Y, HoloKit.HoloKitKeyCode.T));
		_btns.Add(new HoloButton(HoloKit.HoloKitKeyCode.U, HoloKit.HoloKitKeyCode.F));

		// 头部触发按钮
		_btns.Add(new HoloButton(HoloKit.HoloKitKeyCode.H, HoloKit.HoloKitKeyCode.R));
	}
	
	/// <summary>
	/// Because state advances here, PressedTime read during a frame's Update holds the total up to
	/// the previous frame.
	/// </summary>
	void LateUpdate() {
		if (_btns != null) {
			foreach (var btn in _btns) {
				btn.UpdatePressState();
			}
		}
	}

	void OnDisable() {
		if (_btns == null) {
			return;
		}
		foreach (var btn in _btns) {
			btn.Reset();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public bool GetKeyDown(HoloInputLogicBtn key) {
		return _btns[(int)key].GetDown;
	}

	public bool GetKeyUp(HoloInputLogicBtn key) {
		return _btns[(int)key].GetUp;
	}

	public bool GetKeyStayDown(HoloInputLogicBtn key) {
		return _btns[(int)key].IsPressed;
	}

	public float GetKeyPressedTime(HoloInputLogicBtn key) {
		return _btns[(int)key].PressedTime;
	}
}

/// <summary>
/// Tracks one logical button as a latch: it is set when the press code arrives without the release
/// code, and cleared when the release code arrives.
/// </summary>
class HoloButton {
	private HoloKit.HoloKitKeyCode _downKey, _upKey;
	private bool _isPressed;
	private float _pressedTime;

	public HoloButton(HoloKit.HoloKitKeyCode downKey, HoloKit.HoloKitKeyCode upKey) {
		_downKey = downKey;
		_upKey = upKey;
		_isPressed = false;
		_pressedTime = 0;
	}

	/// <summary>
	/// Computed from the current key codes plus the latched state, so during Update it can turn
	/// true one frame before UpdatePressState latches it.
	/// </summary>
	public bool IsPressed {
		get {
			if (!_isPressed) {
				return HoloKit.Singleton<HoloKit.HoloKitInputManager>.Instance.GetKeyDown(_downKey) &&
					!HoloKit.Singleton<HoloKit.HoloKitInputManager>.Instance.GetKeyDown(_upKey);	
			}		
			// 判断抬起
			return !HoloKit.Singleton<HoloKit.HoloKitInputManager>.Instance.GetKeyDown(_upKey);
		}
	}

	public void Reset() {
		_isPressed = false;
		_pressedTime = 0;
	}

	public bool GetDown {
		get {
			return HoloKit.Singleton<HoloKit.HoloKitInputManager>.Instance.GetKeyDown(_downKey);
		}
	}

	public bool GetUp {
		get {
			return HoloKit.Singleton<HoloKit.HoloKitInputManager>.Instance.GetKeyDown(_upKey);
		}
	}

	public float PressedTime {
		get {
			return _pressedTime;
		}
	}

	/// <summary>
	/// Example: the press code in frame 1 sets the latch and adds that frame's deltaTime; each
	/// later frame without the release code adds more; the release code clears the latch and zeroes
	/// the time.
	/// </summary>
	public void UpdatePressState() {
		if (_isPressed) {
			_isPressed = !HoloKit.Singleton<HoloKit.HoloKitInputManager>.Instance.GetKeyDown(_upKey);
		}
		else {
			_isPressed = HoloKit.Singleton<HoloKit.HoloKitInputManager>.Instance.GetKeyDown(_downKey) &&
				!HoloKit.Singleton<HoloKit.HoloKitInputManager>.Instance.GetKeyDown(_upKey);
		}
		if (_isPressed) {
			_pressedTime += Time.deltaTime;
		}
		else {
			_pressedTime = 0f;
		}
	}
}
