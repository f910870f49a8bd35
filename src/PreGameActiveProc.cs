/*
 * Update dispatches on _mainState to one state function per frame. Each function either moves on
 * at once or, for the purchase and login steps, opens the menu or starts login, subscribes a
 * callback, and waits in an in-progress sub-state until that callback marks it finished. On the
 * next frame, the finished sub-state unsubscribes and advances the main state. Each step keeps its
 * own sub-state enum, so its UI or login is started only once.
 */
using UnityEngine;

/// <summary>
/// Runs the steps before play, one per frame: begin, then the purchase offer, then login, then the
/// user agreement for a new user, and it stops at the finish state.
/// </summary>
public class PreGameActiveProc : MonoBehaviour {

	/// <summary>
	/// Values start at 1, so a zero field matches no case until Start sets BEGIN.
	/// </summary>
	private enum PreActiveProcState {
		BEGIN = 1,
		PROMOTE_IAP,
		START_LOGIN,
		USR_AGREEMENT,
		FINISH
	}

	private enum IAPState {
		NONE = 1,
		IN_IAP,
		FINISH
	}

	private enum LoginState {
		NONE = 1,
		IN_LOGIN,
		FINISH
	}

	private PreActiveProcState _mainState;
	private IAPState _ipaState;
	private PurchaseMenuHandler _ipaMenuHnd;
	private LoginState _loginState;

	// Use this for initialization
	void Start () {
		_mainState = PreActiveProcState.BEGIN;
		_ipaState = IAPState.NONE;
		_loginState = LoginState.NONE;
	}
	
	// Update is called once per frame
	void Update () {
		switch(_mainState) {
			case PreActiveProcState.BEGIN:
				StateFuncBegin();
				break;

			case PreActiveProcState.PROMOTE_IAP:
				StateFuncIAP();
				break;

			case PreActiveProcState.START_LOGIN:
				StateFuncLogin();
				break;

			case PreActiveProcState.USR_AGREEMENT:
				StateFuncAgree();
				break;

			case PreActiveProcState.FINISH:
				break;

			default:
				break;
		}
	}

	// 状态机函数
	void StateFuncBegin() {
		if (_mainState != PreActiveProcState.BEGIN) {
			Debug.Log("state machine error: wrong state !");
			return;
		}
		_mainState = PreActiveProcState.PROMOTE_IAP;
	}

	void StateFuncIAP() {
		if (_mainState != PreActiveProcState.PROMOTE_IAP) {
			Debug.Log("state machine error: wrong state !");
			return;
		}

		switch(_ipaState) {
			case IAPState.NONE:
				// 已经购买
				if (PurchaseManager.Instatnce.FastQueryRes || UnisdkManager.Instance.getAppNoticeProduct() == "no productId") {
					_mainState = PreActiveProcState.START_LOGIN;
					_ipaState = IAPState.FINISH;
				}
                else
				{  // 尚未购买
					// The loaded UI object must carry a PurchaseMenuHandler.
					_ipaMenuHnd = NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_PURCHASE_MENU, null).GetComponent<PurchaseMenuHandler>();
					_ipaMenuHnd.HideUICallback += IAPCallback;
					_ipaState = IAPState.IN_IAP;
				}
				break;

			case IAPState.IN_IAP:
				break;

			// Reached only through the menu path, because the already-bought path leaves
			// PROMOTE_IAP at once; _ipaMenuHnd is therefore set here. Unsubscribing happens a
			// frame after the callback fired, not inside it.
			case IAPState.FINISH:
				_mainState = PreActiveProcState.START_LOGIN;
				_ipaMenuHnd.HideUICallback -= IAPCallback;
				break;

			default:
				break;
		}
	}

	void IAPCallback() {
		_ipaState = IAPState.FINISH;
	}

	void StateFuncLogin() {
		if (_mainState != PreActiveProcState.START_LOGIN) {
			Debug.Log("state machine error: wrong state !");
			return;
		}
		switch(_loginState) {
			case LoginState.NONE:
				// Same wait-for-callback pattern as the purchase step, driven by LoginManager's
				// finish action.
				if (LoginManager.Instance.HasLogin) {
					_mainState = PreActiveProcState.USR_AGREEMENT;
					_loginState = LoginState.FINISH;
				}
                else {
					LoginManager.Instance.LoginFinishAction += LoginCallback;
					LoginManager.Instance.Login();
					_loginState = LoginState.IN_LOGIN;
				}
				break;

			case LoginState.IN_LOGIN:
				break;

			case LoginState.FINISH:
				_mainState = PreActiveProcState.USR_AGREEMENT;
				LoginManager.Instance.LoginFinishAction -= LoginCallback;
				break;

			default:
				break;
		}
	}

	void LoginCallback() {
		_loginState = LoginState.FINISH;
	}

	/// <summary>
	/// Shows the agreement prefab for a new user, then finishes; the step has no guard and no
	/// waiting, so it runs exactly one frame.
	/// </summary>
	void StateFuncAgree() {
		if (LoginManager.Instance.IsNewUser) {
			Instantiate(GameManager.instance.userAgreementPrefab);
		}
		_mainState = PreActiveProcState.FINISH;
	}

	void StateFuncFinish() {

	}
}
