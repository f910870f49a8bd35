/*
 * Drives the startup sequence as a state machine while the first level loads in the background. A
 * LogoAniCallback call moves it to TITLE_ANI. Update then sets the localized reminder text and
 * plays the title cutscene, whose response plays a full-screen movie and moves to REAL_ANI, which
 * at once advances to ENTER_GAME. StartLoading holds the loaded scene back until that state is
 * reached. A first launch, judged by a saved flag, also sends activation and install events and
 * plays the movie without skipping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartAniController : MonoBehaviour
{
    public GameObject _logo_open;
    public GameObject _logo_skin;
    public GameObject _logo1_image;
    public GameObject _logo2_image;
    public GameObject _mask_image;
    public GameObject _background_image;
    public GameObject ChineseTitle;

    public Slate.Cutscene _titleCutscene;
    

    public enum StartAniState
    {
        INIT,
        LOGO_ANI,
        TITLE_ANI,
        REAL_ANI,
        ENTER_GAME,
        IDLE
    };

    public static bool _firstOpen;

    /***********
    ** 变量定义 **
    ************/

    private bool _getTouch;
    private float _lastTouchTime;
    private const float TOUCH_GAP_TIME = 0.5f;
    private int _touchCount;

    private const float REAL_ANI_TIME = 31.5f;  //动画真实时长  
    private float _aniPlayTime;

    public StartAniState _state;

    Dictionary<int, List<Dictionary<string, string>>> _uiTextInfo;

    public Font normFont;
    public Font thaiFont;

	// Use this for initialization
	void Start ()
    {
        NativeFunctions.AllAccessRequest();

        _state = StartAniState.INIT;
        _firstOpen = true;
        // The flag is saved only after the title cutscene finishes, so a launch that quits earlier
        // still counts as first the next time.
        if(!SaveLoadManager.Instance.FirstOpenFlag.HasSavedValue())
        {
            //第一次创建unisdk object,调用unisdk activation接口
            UnisdkManager.Instance._enterStartAniTime = UnisdkManager.Instance.GetTimestamp();
            int actiRet = UnisdkManager.Instance.SendActivation();
            Debug.Log("send activation log: " + actiRet);
			actiRet = UnisdkManager.Instance.SendInstall();
			Debug.Log("send install log: " + actiRet);
        }
        else
            _firstOpen = false;

        // The loading coroutine starts here, but it cannot activate the scene until the state
        // reaches ENTER_GAME.
        StartCoroutine(StartLoading());

        _getTouch = false;
        _lastTouchTime = 0;
        _touchCount = 0;
        _aniPlayTime = REAL_ANI_TIME;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        List<string> uiText = GameManager.LoadCSV(Application.streamingAssetsPath + "/UiTextInfo.csv");
        _uiTextInfo = new Dictionary<int, List<Dictionary<string, string>>>();
        GameManager.DecodeCSV(uiText, _uiTextInfo);
        StartCoroutine(UnisdkManager.Instance.getPayEnv());


        _logo_open.SetActive(true);
        ChineseTitle.SetActive(false);
    }

    void Update ()
    {
        switch (_state)
        {
            // INIT, LOGO_ANI, IDLE and the empty ENTER_GAME handler do nothing per frame; INIT
            // changes only when LogoAniCallback is called.
            case StartAniState.LOGO_ANI:
                break;
            case StartAniState.TITLE_ANI:
                DoLogoTitleAni();
                break;
            case StartAniState.REAL_ANI:
                DoRealAni();
                break;
            case StartAniState.ENTER_GAME:
                DoEnterGame();
                break;
            default:
                break;
        }
	}

    /// <summary>
    /// 播放标题Cutscene，完成后调用TitleAniCallback来播放视频
    /// </summary>
    void DoLogoTitleAni()
    {
        //第二次开游戏播放快一些
        if(!_firstOpen)
        {
            _titleCutscene.playbackSpeed = 2;
        }

        string language = string.Empty;
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        // Falls back to English when the first entry of row 1 in UiTextInfo.csv has no column for
        // the saved language.
        if(!_uiTextInfo[1][0].ContainsKey(language)) language = "English";
        if(language == "Thai")
        {
            transform.Find("Text").GetComponent<Text>().font = thaiFont;
        }
        else
        {
            transform.Find("Text").GetComponent<Text>().font = normFont;
        }
        
        transform.Find("Text").GetComponent<Text>().text = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_EARPHONE_REMIND_ANDROID), language);

        Slate.CutsceneController titleCutsceneController = new Slate.CutsceneController();
		titleCutsceneController.instance("TitleAniCutscene");
		titleCutsceneController.PlaySectionAndGetResponse("Intro", TitleAniCallback);
        // Moving to IDLE right after starting the cutscene keeps Update from starting it again
        // each frame; TitleAniCallback takes over the state.
        _state = StartAniState.IDLE;
    }

    void TitleAniCallback()
    {
        if(_firstOpen)
        {
            // On a first launch the movie cannot be skipped; later launches let input cancel it.
            Handheld.PlayFullScreenMovie("yumeAni.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
        }
        else
        {
            Handheld.PlayFullScreenMovie("yumeAni.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
        }
        
        if(_firstOpen)
        {
            SaveLoadManager.Instance.FirstOpenFlag.Save(1);
        }
        _state = StartAniState.REAL_ANI;
    }

    void DoRealAni()
    {
        DoRealAniCallback();
    }

    void DoRealAniCallback()
    {
        _state = StartAniState.ENTER_GAME;
        UnisdkManager.Instance._aniFinishTime = UnisdkManager.Instance.GetTimestamp();
    }

    void DoEnterGame()
    {
    }

    public void LogoAniCallback()
    {
        _state = StartAniState.TITLE_ANI;
    }

    IEnumerator StartLoading()
    {
        AsyncOperation op = SceneManager.LoadSceneAsync("Res/Level/level_100/level100");
        op.allowSceneActivation = false;
        
        // Activation waits for both conditions: Unity holds async progress at 0.9 while
        // allowSceneActivation is false, and the state must also be ENTER_GAME.
        while(op.progress < 0.9f || _state != StartAniState.ENTER_GAME)
        {
            yield return new WaitForEndOfFrame();
        }
        
        op.allowSceneActivation = true;
    }

    bool IsRealAniPlaying()
    {
        return false;
    }
}
