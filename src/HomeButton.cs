/*
 * Runs the start screen's home button through a small state machine. It waits for an AR anchor or
 * a timeout, then waits for the press, plays a fade and settles in level selection. While waiting
 * for a plane it shows scan text, then success or failure text, and shows the persistent effect
 * unless HoloKit mode is on. A press while waiting for the button records wake-up data, starts the
 * skybox fade, shows the click effect, notifies LevelSelectManager and resets the AR camera. In
 * HoloKit mode, the A button stands in for the press.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeButton : MonoBehaviour
{
    public GameObject _chixuEffect;
    public GameObject _dianjiEffect;
    public Text HealthyText;
    public GameObject showTextObj;
    private float _activeTime;
    public float _fadeDuration;
    public bool IsBackMode;
    public GameObject _zhunxing;

    private enum HomeBtnState
    {
        WAIT_FOR_PLANE = 0,
        WAIT_FOR_BTN,
        FADE_OUT,
        FINISH,
        SELECT_LEVEL
    }

    private HomeBtnState _btnState;
    /// <summary>
    /// Seconds left before the plane search times out. Start raises it to at least 20.
    /// </summary>
    public float _waitPlaneTime;

    void Start()
    {
        IsBackMode = false;

        // _zhunxing comes from LevelSelectManager after its home UI setup. It stays hidden until a
        // plane is found or the search times out.
        LevelSelectManager.Instance.initHomeUI(gameObject);
        _zhunxing = LevelSelectManager.Instance.GetZhunXing();
        _zhunxing.SetActive(false);

        _chixuEffect.SetActive(false);
        _dianjiEffect.SetActive(false);

        Slate.CutsceneController cs = new Slate.CutsceneController();
        cs.instance("showTextCS");
        cs.Play();

        showTextObj = GameObject.Find("showText");

        GameManager.instance.ChangeFont(showTextObj.GetComponent<Text>());
        showTextObj.GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SCAN_TEXT));

        _btnState = HomeBtnState.WAIT_FOR_PLANE;

        // Enforces a 20-second minimum: an inspector value of 5 becomes 20, while 30 stays 30.
        _waitPlaneTime = (_waitPlaneTime > 20.0f) ? _waitPlaneTime : 20.0f;



        HealthyText.enabled = false;
    }

    public void alreadyFindPlane()
    {
        if (showTextObj != null)
        {
            GameManager.instance.ChangeFont(showTextObj.GetComponent<Text>());
            showTextObj.GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SCAN_SUCCESS_TEXT));
        }
        showHomeButton();
    }
    public void cannotFindPlane()
    {
        GameManager.instance.ChangeFont(showTextObj.GetComponent<Text>());
        showTextObj.GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SCAN_FAIL_TEXT));
        showHomeButton();
    }
    private void showHomeButton()
    {
        // In HoloKit mode the persistent effect stays hidden, and the A button triggers the press
        // instead.
        if (HoloModeSwitch.Instance.InHoloKitMode) return;
        _chixuEffect.SetActive(true);
    }
    public void HomePress()
    {
        // Presses outside WAIT_FOR_BTN are ignored, so once the state moves on, further presses do
        // nothing.
        if (_btnState == HomeBtnState.WAIT_FOR_BTN)
        {
            UnisdkManager.Instance._wakeupTime = UnisdkManager.Instance.GetTimestamp();
            UnisdkManager.Instance.SendLoginRole();

            GameManager.instance.SetSE("Awake");
            _activeTime = Time.time;
            _zhunxing.SetActive(false);
            HoloKitCursor.Instance.Show();
            SkyboxController.Instance.FadeIn();
            _btnState = HomeBtnState.FADE_OUT;
            _dianjiEffect.SetActive(true);
            _chixuEffect.SetActive(false);
            showTextObj.SetActive(false);

            HealthyText.enabled = false;

            LevelSelectManager.Instance.OnHomeBtnPress();

            ARManager.Instance._enableResetOnTraceLimit = false;
            UnityARCameraManager.Instance.Reset();

            if (LevelSelectManager.Instance.SelectLvMode == 0)
            {
                MiniAncor.Instance.HideAnchor();
            }
        }
    }
    private void Update()
    {
        // Back mode freezes the state machine entirely, including the HoloKit A-button press.
        if (IsBackMode) { return; }

        if (HoloModeSwitch.Instance.InHoloKitMode && HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA))
        {
            HomePress();
        }

        switch (_btnState)
        {
            case HomeBtnState.WAIT_FOR_PLANE:

                // A found anchor takes precedence over the timeout. Both paths move to
                // WAIT_FOR_BTN and show the aim marker at the ray hit.
                if (MiniAncor.Instance.FindAnchor())
                {
                    Debug.Log("find anchor");
                    showHomeButton();
                    alreadyFindPlane();
                    _btnState = HomeBtnState.WAIT_FOR_BTN;

                    if (_zhunxing != null) { _zhunxing.transform.position = SceneLoader.Instance.GetRayHit(); _zhunxing.SetActive(true); };
                    HoloKitCursor.Instance.Hide();

                }
                else if (_waitPlaneTime < 0)
                {
                    Debug.Log("time out");
                    showHomeButton();
                    cannotFindPlane();
                    _btnState = HomeBtnState.WAIT_FOR_BTN;

                    _zhunxing.transform.position = SceneLoader.Instance.GetRayHit();
                    _zhunxing.SetActive(true);
                    HoloKitCursor.Instance.Hide();
                }
                else if (NativeFunctions.IsUsingARKit())
                {
                    _waitPlaneTime -= Time.deltaTime;
                }
                break;

            case HomeBtnState.WAIT_FOR_BTN:

                if (MiniAncor.Instance.FindAnchor() && showTextObj != null)
                {
                    GameManager.instance.ChangeFont(showTextObj.GetComponent<Text>());
                    showTextObj.GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SCAN_SUCCESS_TEXT));
                }

                // The marker follows the ray hit every frame until the press.
                if (_zhunxing != null) { _zhunxing.transform.position = SceneLoader.Instance.GetRayHit(); }

                break;

            case HomeBtnState.FADE_OUT:
                // _fadeDuration is used up in place, so the fade timing runs only once per
                // component.
                _fadeDuration -= Time.deltaTime;
                if (_fadeDuration < 0.0f)
                {
                    // After the fade, both effects are hidden. SELECT_LEVEL and FINISH do nothing
                    // here.
                    _btnState = HomeBtnState.SELECT_LEVEL;
                    _chixuEffect.SetActive(false);
                    _dianjiEffect.SetActive(false);
                }
                break;

            case HomeBtnState.SELECT_LEVEL:
                break;

            case HomeBtnState.FINISH:
                break;
        }
    }
}
