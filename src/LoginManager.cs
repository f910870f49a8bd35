/*
 * Persistent singleton around the platform SDK login and user center. Login either starts the SDK
 * login, turning off ARManager pause checking so leaving for the SDK screen does not force a
 * rescan, or, when already logged in, runs LeaveSDKCallback directly. The SDK callbacks record the
 * login state, refresh the current uid, hide BgMask, push notification state to
 * UpdateRedSpotAction and raise LoginFinishAction. Uids that have accepted the user agreement are
 * kept as a JSON string array through SaveLoadManager. Start must load that list before UpdateUid
 * runs, since UpdateUid looks the uid up in it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.UI;
using BrivoRix.Unity3d;

public class LoginManager : MonoBehaviour {
    private static LoginManager _instance = null;
    public Image BgMask;
    public System.Action<bool> UpdateRedSpotAction;
    public System.Action LoginFinishAction;

    [SerializeField] private GameObject _UserAgreement;

    private List<string> _accouts;
    private bool _isNewUser;
    private string _curUid;
    /// <summary>
    /// Static, so it survives a LoginManager being replaced; only LoginDoneCallback sets it.
    /// </summary>
    private static bool _naHasLogin;

    public float RedSpotPollOffset = 10f;
    public string questionUrl = "not determined";

    public static LoginManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<LoginManager>();
            }

            return _instance;
        }
    }

    void Awake() {
        if (_instance != null && _instance != this) {
            Destroy(gameObject);
            return;
        }

        _instance = this;
    }

    #region public
    /// <summary>
    /// Each read refreshes the uid from the SDK before answering.
    /// </summary>
    public bool IsNewUser {
        get {
            UpdateUid();
            return _isNewUser;
        }
    }

    public bool HasLogin {
        get {
            return _naHasLogin;
        }
    }

    public void Login() {
        if (BgMask == null) {
            Debug.Log("login manager: bgmask lost");
        }
        
        if (!_naHasLogin) {
            // ARManager sets this back to true on the next resume.
            ARManager.Instance._enablePause = false;
            UnisdkManager.Instance.ntLogin();
        }
        else {
            LeaveSDKCallback();
        }
    }

    public void LoginDoneCallback() { // internal login done is equal to ntLogin() done
        // A completion while already logged in sends the player back to level selection or exits
        // the new game; the first completion only records the SDK's login state.
        if (_naHasLogin) {
            if (GameManager.instance.gameObject.activeInHierarchy) {
                GameManager.instance.onBackToChooseLevel();
            } else {
                NewGameManager.instance.ExitGame();
            }
        }
        else {
            _naHasLogin = SdkU3d.hasLogin();
        }
        UpdateUid();
    }

    public void LogoutDoneCallback() {
        // back to select level
        if (GameManager.instance.gameObject.active) {
            GameManager.instance.onBackToChooseLevel();
        } else if (NewGameManager.instance.gameObject.active) {
            NewGameManager.instance.ExitGame();
        } else {
            Debug.LogError("Logout back to select level, but there is no gamemanager!");
        }
    }

    public void LeaveSDKCallback() {
        UpdateRedSpot();
        UpdateUid();
        BgMask.enabled = false;
        if (LoginFinishAction != null) LoginFinishAction();
    }

    public void UserAgreeCallback() { // only be trigger when this is the first time a user clck agree to the user agreement
        RegisterCurUser(); // could use leave sdk callback, but when play is finished with "enter", the leave sdk callback is not going to run
        if (LoginFinishAction != null) LoginFinishAction();
    }

    public void RegisterCurUser() {
        // An empty uid is never stored, and a uid already present is skipped, so the list holds
        // each uid once.
        if (_curUid == string.Empty) {
            return;
        }

        if (_accouts.Contains(_curUid)) {
            return;
        }

        _accouts.Add(_curUid);
        // The whole list is rewritten on each add, for example ["a","b"].
        string res = JsonMapper.ToJson(_accouts.ToArray());
        SaveLoadManager.Instance.Accounts.Save(res);
        Debug.Log("RegisterCurUser: " + _curUid);
    }
	#endregion

	#region private function
	private void InitAccountsSave() {
        string res = SaveLoadManager.Instance.Accounts.Load(string.Empty);
        // An empty saved value means nothing has been stored yet, so the list starts empty.
        if (res == string.Empty) {
            _accouts = new List<string>();
        }
        else {
            _accouts = new List<string>(JsonMapper.ToObject<string[]>(res));
        }
    }

    public void OpenUserCenter() {
        if (BgMask == null) {
            Debug.Log("login manager: bgmask lost");
        }

        ARManager.Instance._enablePause = false;
        // Schedules UpdateRedSpot by name one second later, after the user center has opened.
        Invoke("UpdateRedSpot", 1.0f);
        UnisdkManager.Instance.ntOpenManager();
    }

    public void OnUserCenterClose() {
        BgMask.enabled = false;
    }
    #endregion

    private IEnumerator CheckNewNotificationPoll() {
        // Polls every RedSpotPollOffset seconds until the coroutine is stopped.
        while(true) {
            UpdateRedSpot();
            yield return new WaitForSeconds(RedSpotPollOffset);
        }
    }

    public void UpdateRedSpot() {
        if (UpdateRedSpotAction != null) {
            UpdateRedSpotAction(SdkU3d.ntHasNotification());
        }
    }

    private void UpdateUid() {
        _curUid = SdkU3d.getPropStr("UIN");
        // New means the current uid is not in the saved list of accepted uids.
        _isNewUser = !_accouts.Contains(_curUid);
        Debug.Log("update Uid: " + _curUid);
    }

	#region monobehavior

    void Start() {
        BgMask.enabled = false;
        // Loads the saved list before UpdateUid looks the uid up in it.
        InitAccountsSave();
        UpdateUid();
        // Kept across scene loads, together with the static login flag.
        DontDestroyOnLoad(this.gameObject);
    }

    void Update () {
		
	}
    #endregion
}
