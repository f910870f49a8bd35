/*
 * Prepares the level-select scene. On Start it records the first entry time, sends a load call,
 * advances the first-open flag, fades in from black and resets the AR state. Update then polls
 * camera access through the timer in CheckCameraAuthor, starting three seconds after start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectEvent : MonoBehaviour
{
    public Image _fadeInMask;
    public GameObject _homeUI;
    private float _authorTimer;
    private bool _firstFrame;

    private void Start()
    {
        _authorTimer = 3.0f;
        _firstFrame = true;

        // A zero timestamp means none has been recorded yet, so only the first entry is kept.
        if (UnisdkManager.Instance._enterLvSelectTime == 0)
        {
            UnisdkManager.Instance._enterLvSelectTime = UnisdkManager.Instance.GetTimestamp();
        }

        // 登录成功后调用
        int loadRes = UnisdkManager.Instance.SendLoad();
        // 玩家是第一次打开
        int firstOpenFlag = SaveLoadManager.Instance.FirstOpenFlag.Load((int)AppManager.FIRSTOPENFLAG.INIT);
        // Only a stored flag of 1 is moved on; any other value is left unchanged.
        if (firstOpenFlag == 1)
        {
            SaveLoadManager.Instance.FirstOpenFlag.Save((int)AppManager.FIRSTOPENFLAG.OPENAFTERQUESTION);
        }

        // Starts fully black and fades the mask's alpha to zero over half a second, following
        // Time.timeScale.
        _fadeInMask.color = Color.black;
        _fadeInMask.CrossFadeAlpha(0.0f, 0.5f, false);

        UnityARCameraManager.Instance._isReLoading = false;
        ARManager.Instance.Reset();
    }

    private void Update()
    {
        if (_firstFrame)
        {
            _firstFrame = false;
        }
        CheckCameraAuthor();
    }

    private void CheckCameraAuthor()
    {
        // The timer only runs while non-negative. A result of 0 rearms it for another 3 seconds,
        // while any other result leaves it below zero and ends the polling.
        if (_authorTimer >= 0)
        {
            _authorTimer -= Time.deltaTime;
            if (_authorTimer < 0)
            {
                int authorState;
                authorState = NativeFunctions.GetCameraAccess();

                if (authorState == 0)
                {
                    _authorTimer = 3.0f;
                }
                else if (authorState == 3)
                {
                    // 获取相机权限成功
                    ARManager.Instance._enablePause = true;
                }
                else
                {
                    // 获取相机权限失败
                    var title = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.CAMERA_ACCESS_FAIL_TITLE_TEXT));
                    // Falls back to the system language name when no language is saved.
                    string language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
                    var text = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_CAMERA_ACCESS_FAIL_DESC_ANDROID), language);
                    var action = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.CONFIRM_TEXT));
                    NativeFunctions.NativeConfirmNotify(title, text, action);
                    _homeUI.SetActive(false);
                    ARManager.Instance._enablePause = true;
                }
            }
        }
    }

    private void LoginAtStart()
    {

    }

}
