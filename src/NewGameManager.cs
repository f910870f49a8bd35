/*
 * Keeps a single persistent controller that tracks the loaded scene, holds levels 3 and up behind
 * a DLC purchase, and drives the active level each frame. Awake keeps the first instance and hooks
 * sceneLoaded; a load while curScene is 0 sets GAME_INIT, whose Update step may build the UI and
 * then moves to GAME_CHOOSE. LoadGame sets GAME_LOAD, saves the record, and either opens the
 * purchase screen or starts an async load; in GAME_START the level manager updates every frame.
 * ExitGame, and EnterGame for unlocked levels, change scenes inside PlayFadeInAndOut, which fades
 * out only after loadProgress completes.
 */
using Slate;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class NewGameManager : MonoBehaviour
{
    //=============EVENT SYSTEM========
    public enum GameState
    {
        GAME_PERFORM = 0,
        GAME_INIT = 1,          //场景启动之初，初始化各组件
        GAME_CHOOSE = 2,        //选关场景
        GAME_LOAD = 3,          //开始载入场景
        GAME_START = 4,         //场景中
        GAME_FINISH = 5         //正在重置场景
    }

    //======== for debug ==========
    public List<string> sceneList;                           //场景列表
    //=========Singleton===========
    private static NewGameManager _instance;
    //=======for Step Mamanger=========
    private Transform _camTransform;

    /// <summary>
    /// Set through SetLevelManager; Update calls UpdateLevel on it every frame in GAME_START and
    /// ResetGame calls ResetLevel, so it must be assigned before either.
    /// </summary>
    public NewLevelManager levelManager;

    //=========member veriable for state machine=============
    public GameState gameState;
    /// <summary>
    /// Index into sceneList; LoadGame changes it only when a load actually starts, so it keeps its
    /// old value while the purchase screen blocks a level.
    /// </summary>
    public int curScene;    //当前场景
    public int curLevel;    //
    /// <summary>
    /// Highest level index passed to LoadGame, saved through DlcRecLevel; levels 10 and 11 never
    /// raise it.
    /// </summary>
    public int recScene;    //最高记录
    public int tmpScene;    //等待场景
    /// <summary>
    /// 1 means purchased; OnRecoverDLC also sets 0 or -1, and every gate here tests != 1, so both
    /// count as not purchased.
    /// </summary>
    public int DLCPurchased;  //DLC购买状态
    public int gameChooseCount; // 当前选择界面的次数（为了解决ARKit第二次无法触发）
    public bool gamePurchaseClick;    //从"恢复购买”点入购买时，购买成功直接进入游戏

    public string productId;       //商品ID
    public string localizedPrice;//本地化的价格

    public AsyncOperation loadProgress;
    public GameObject CESUIPrefab;
    public GameObject fogObject;
    //for debug
    public bool debugDLC;
    public bool debugLoad;
    public GameObject debugMessageBox;

    public static NewGameManager instance
    {
        get
        {
            return _instance;
        }
    }

    public Transform cameraTransform
    {
        get
        {
            // Looked up from Camera.main on every access, so it follows whichever main camera the
            // current scene has; the field only keeps the last result.
            _camTransform = Camera.main.gameObject.transform;
            return _camTransform;
        }
    }

    void InitGame()
    {
        // Returning here keeps a discarded copy from also subscribing to sceneLoaded or reloading
        // recScene, so OnSceneLoaded fires once per load.
        if (_instance != null)
        {
            Destroy(this.gameObject); //破坏此对象
            return;
        }//如果当前Inst不是当前对象，证明有单例类型的对象，当前对象是多余的，则销毁

        _instance = this;
        DontDestroyOnLoad(gameObject);
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
        recScene = SaveLoadManager.Instance.DlcRecLevel.Load(-1);
    }

    private void Awake()
    {
        InitGame();
    }

    private void Start()
    {
    }

    private void Update()
    {

        switch (gameState)
        {
            case GameState.GAME_INIT:
                {
                    // The state moves on before the UI is built, so this branch runs once per
                    // entry into GAME_INIT.
                    SetGameState(GameState.GAME_CHOOSE);
                    if (!GameManager.instance.gameObject.activeInHierarchy)//当以Performe场景运行的时候不需要实例化NewUI
                    {
                        InstantiateUI();
                        NewUIManager.instance.LoadHomeUI();
                    }

                }
                break;
            case GameState.GAME_CHOOSE:
                if (debugLoad)
                {
                    LoadGame(curScene);
                    debugLoad = false;
                }
                break;
            case GameState.GAME_LOAD:
                break;
            case GameState.GAME_START:
                {
                    levelManager.UpdateLevel();
                }
                break;
            case GameState.GAME_FINISH:
                break;
            default:
                break;
        }

    }
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (curScene == 0 && base.gameObject.activeInHierarchy)
        {
            SetGameState(GameState.GAME_INIT);
        }
    }

    //==========game manager function==========
    public void SetGameState(GameState state)                               //设置游戏状态
    {
        gameState = state;
    }

    public void SetLevelManager(NewLevelManager nlm)               //设置当前关卡的关卡管理器
    {
        levelManager = nlm;
        curLevel = nlm.levelId;
    }

    public void ResetGame()                                         //一键重置场景
    {
        levelManager.ResetLevel();
        // Reloading through LoadGame repeats the record update and the purchase gate for the same
        // scene.
        LoadGame(curScene);
    }

    public void ExitGame()
    {
        if (levelManager != null)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= levelManager.OnSceneLoaded;
        }
        // The level stops updating here: its steps are cleared below, before the fade ends.
        SetGameState(GameState.GAME_LOAD);
        // These managers are emptied at once; everything inside the fade callback runs only after
        // the fade-in, ending with the load of scene 0.
        NewKeyPointManager.instance.Clear();
        NewMechanismManager.instance.Clear();
        NewStepManager.instance.Clear();
        MusicManager.instance.Stop();
        PlayFadeInAndOut(delegate ()
        {
            LevelSelectManager.Reset();
            MiniAncor.Instance.Reset();
            SceneLoader.Instance.Reset();
            SkyboxController.Instance.FadeOut();
            fogObject.SetActive(true);
            LoadGame(0);
        });
    }

    public void EnterGame(int levelId)
    {
        // A locked level skips the fade, because LoadGame will only show the purchase screen for
        // it; with DLCPurchased 0, levelId 4 goes straight to LoadGame while levelId 2 fades
        // first.
        if ((levelId >= 3) && (DLCPurchased != 1))
        {
            LoadGame(levelId);
        }
        else
        {
            PlayFadeInAndOut(delegate ()
            {
                fogObject.SetActive(false);
                LoadGame(levelId);
            });

        }
    }

    public void LoadGame()
    {
        UnisdkManager.Instance.SendPlayerCompleteLevel();
        // Picks the scene after curScene: 6 and 7 jump to 10 and 11, 10 and 11 return to 7 and 8,
        // and any other index advances by one, so 4 goes to 5.
        switch (curScene)
        {
            case 6: LoadGame(curScene + 4); break;
            case 7: LoadGame(curScene + 4); break;
            case 10: LoadGame(curScene - 3); break;
            case 11: LoadGame(curScene - 3); break;
            default: LoadGame(curScene + 1); break;
        }
    }

    public void LoadGame(int levelId)                               //读取关卡场景
    {
        // GAME_LOAD is set even when the purchase gate stops the load, which halts the GAME_START
        // level updates until another state is set.
        SetGameState(GameState.GAME_LOAD);

        // Example: with recScene 4, LoadGame(6) saves 6, while LoadGame(10) or LoadGame(2) leaves
        // the record at 4.
        if ((levelId > recScene) && (levelId != 10) && (levelId != 11))
        {
            recScene = levelId;
            SaveLoadManager.Instance.DlcRecLevel.Save(levelId);
        }

        // A level of 3 or above without DLCPurchased == 1 is parked in tmpScene and the purchase
        // confirmation UI opens; curScene and the loaded scene stay unchanged.
        if ((levelId >= 3) && (DLCPurchased != 1))
        {
            tmpScene = levelId;
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_PURCHASE_STORE_DETERMINE, null);
        }
        else
        {
            if (levelId == 10)
            {
                SaveLoadManager.Instance.DlcSpecialLevel1Open.Save(1);
            }
            else if (levelId == 11)
            {
                SaveLoadManager.Instance.DlcSpecialLevel2Open.Save(2);
                
            }
            curScene = levelId;
            // levelId must be a valid index into sceneList; the returned operation is kept so
            // delayed callbacks can wait for it.
            loadProgress = SceneManager.LoadSceneAsync(sceneList[levelId]);
        }
    }
    //for debug define component data type transition function
    public static Vector3 ListToVector3(List<float> list)
    {
        Vector3 v;
        v = new Vector3();
        // Any list without exactly three elements yields the zero vector after a debug message
        // box.
        if (list.Count != 3)
        {
            ShowMessageBox("List Count is Not 3!");
            return v;
        }
        for (int i = 0; i < 3; ++i)
        {
            v[i] = list[i];
        }
        return v;
    }
    public static void ShowMessageBox(string msg)
    {
        // Without a debugMessageBox prefab the message is dropped; the prefab needs a child named
        // Text holding a UI Text component.
        if (NewGameManager.instance.debugMessageBox == null)
        {
            return;
        }
        GameObject msgBox = Instantiate(NewGameManager.instance.debugMessageBox);
        msgBox.transform.Find("Text").GetComponent<Text>().text = msg;
    }

    //UI控制
    public static void InstantiateUI()
    {
        GameObject UI = InstantiateObject(instance.CESUIPrefab, Vector3.zero, Quaternion.identity, null);
        // Renaming the clone to the prefab's name is what lets GetUI and DestroyUI find it with
        // GameObject.Find.
        UI.name = instance.CESUIPrefab.name;

        Transform pictureUITrans = UI.transform.Find("PictureUI/SharePlatform");
        pictureUITrans.Find("Wechat").gameObject.SetActive(false);
        pictureUITrans.Find("Weibo").gameObject.SetActive(false);
        pictureUITrans.Find("Facebook").gameObject.SetActive(false);
    }
    public static GameObject GetUI()
    {
        return GameObject.Find(NewGameManager.instance.CESUIPrefab.name);
    }

    public static void DestroyUI()
    {
        GameObject UI = GameObject.Find(NewGameManager.instance.CESUIPrefab.name);

        // The UI is hidden, not destroyed: its canvases are disabled and two trigger effects
        // turned off, so GetUI still finds it afterwards.
        if (UI)
        {
            UI.transform.Find("mainUI").GetComponent<Canvas>().enabled = false;
            UI.transform.Find("mainUI/triggerBtn/triggerOutline").gameObject.SetActive(false);
            UI.transform.Find("mainUI/triggerBtn/Effect_button_tianchong").gameObject.SetActive(false);
            UI.transform.Find("BackUI").GetComponent<Canvas>().enabled = false;
            UI.transform.Find("ResetUI").GetComponent<Canvas>().enabled = false;
            UI.transform.Find("SettingUI").GetComponent<Canvas>().enabled = false;
            UI.transform.Find("PictureUI").GetComponent<Canvas>().enabled = false;
            UI.transform.Find("HelpUI").GetComponent<Canvas>().enabled = false;
            UI.transform.Find("ModeUI").GetComponent<Canvas>().enabled = false;
        }
    }
    public static GameObject InstantiateObject(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        return Instantiate(prefab, position, rotation, parent);
    }

    //Cutscene call
    public static void PlayCutscene(string cutscene, string section)
    {
        // Each cutscene helper builds a new CutsceneController, binds it to the named cutscene
        // through instance, then performs one action on it.
        CutsceneController c = new CutsceneController();
        c.instance(cutscene);
        c.PlayOnlyOneSection(section);
    }

    public static void PlayCutsceneAndGetResponse(string cutscene, string section, Action callback)
    {
        CutsceneController c = new CutsceneController();
        c.instance(cutscene);
        c.PlaySectionAndGetResponse(section, callback);
    }
    public static void PlayCutsceneAndGetResponse<T>(string cutscene, string section, Action<T> callback, T param)
    {
        CutsceneController c = new CutsceneController();
        c.instance(cutscene);
        c.PlaySectionAndGetResponse<T>(section, callback, param);
    }

    public static void StopCutscene(string cutscene)
    {
        CutsceneController c = new CutsceneController();
        c.instance(cutscene);
        c.Stop();
    }

    public static void PauseCutscene(string cutscene)
    {
        CutsceneController c = new CutsceneController();
        c.instance(cutscene);
        c.Pause();
    }


    private void PlayFadeInAndOut(Action callback)
    {
        // Sequence: load the subtitle animation UI, fade in, run the callback, wait for any scene
        // load it started, then hide, fade out and destroy the animation.
        NewUIManager.instance.LoadDLCSubtitleAni();
        DlcSubTitleAni._instance.PlayFadeInAni(delegate ()
        {
            callback();
            // Deferred through InvokeActionDelay so the fade-out begins only after the
            // loadProgress set by the callback's LoadGame has finished.
            InvokeActionDelay(delegate ()
            {
                DlcSubTitleAni._instance.Hide();
                DlcSubTitleAni._instance.PlayFadeOutAni(delegate ()
                {
                    DlcSubTitleAni._instance.Destroy();
                });
            });
        });
    }

    //协程控制
    public void InvokeActionDelay(Action func)
    {
        if (func != null)
        {
            StartCoroutine(InvokeActionCoroutine(func));
        }
    }

    public void InvokeActionDelay(Action func, float time)
    {
        if (func != null)
        {
            StartCoroutine(InvokeActionCoroutine(func, time));
        }
    }

    private IEnumerator InvokeActionCoroutine(Action func)
    {
        // If loadProgress is null or already done the loop is skipped and func runs without
        // waiting a frame; otherwise it is polled at the end of each frame.
        while (loadProgress != null && !loadProgress.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        func();
    }

    private IEnumerator InvokeActionCoroutine(Action func, float time)
    {
        yield return new WaitForSeconds(time);
        func();
    }

    public void PlayTranslation(GameObject obj, Vector3 movement, float time, Action callback)
    {
        StartCoroutine(PlayTranslationCoroutine(obj, movement, time, callback));
    }

    private IEnumerator PlayTranslationCoroutine(GameObject obj, Vector3 movement, float time, Action callback)
    {
        if (movement == Vector3.zero)
        {
            yield return new WaitForSeconds(time);
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            Vector3 origin = obj.transform.localPosition;
            float timer = 0.0f;
            // speed is 1/time, so each frame moves movement scaled by its share of the duration;
            // movement (0,2,0) over 0.5 s moves 0.4 up on a 0.1 s frame.
            float speed = 1.0f / time;
            while (timer < time)
            {
                float deltaTime = Time.deltaTime;
                obj.transform.localPosition += movement * deltaTime * speed;
                timer += deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Frame steps can overshoot, so the position is snapped to the start point plus
            // movement; with time 0 or less the loop never runs and this snap is the whole move.
            obj.transform.localPosition = origin + movement;
            if (callback != null)
            {
                callback();
            }
        }
    }
    //协程控制

    //================购买

    public IEnumerator PurchaseDLC()
    {
        // A true fast query result means the DLC is owned and the success path runs at once;
        // otherwise an order check starts.
        DLCPurchased = PurchaseManager.Instatnce.FastQueryRes ? 1 : 0;        
        if (DLCPurchased == 1)
        {
            OnPurchaseDLCSuccess();
            yield return null;
        }
        else if (DLCPurchased == 1)
        {
            OnPurchaseDLCSuccess();
            yield return null;
        }
        else
        {
            Debug.Log("DLCPurchased " + DLCPurchased);
            ARManager.Instance._superPurchaseNoPause = true;
            var priceInfo = UnisdkManager.Instance.getAppNoticeProduct();
            Debug.Log("getNoticeProduct " + priceInfo);
            // The product from getAppNoticeProduct is preferred; the string "no productId" falls
            // back to PurchaseManager.ProductId.
            if (priceInfo != "no productId")
                UnisdkManager.Instance.checkOrder(priceInfo, "app_store");
            else
                UnisdkManager.Instance.checkOrder(PurchaseManager.ProductId, "app_store");
        }
    }

    public void OnPurchaseDLCSuccess()
    {
        DLCPurchased = 1;
        ARManager.Instance._superPurchaseNoPause = false;

        // UI优化：直接进入游戏
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_LOADING);
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_PURCHASE_MENU);
        // tmpScene 0 only removes the purchase button; 3 or above also enters the held level.
        if (tmpScene == 0)
        {
            NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_PURCHASE_BUTTON);
        }
        else if (tmpScene >= 3)
        {
            NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_PURCHASE_BUTTON);
            // Example: LoadGame(4) without DLC sets tmpScene 4; after purchase DLCPurchased is 1,
            // so EnterGame(4) takes the fade path and LoadGame(4) now loads the scene.
            EnterGame(tmpScene);
        }
    }

    public void OnPurchaseDLCFail()
    {
        Debug.Log("FUCK Pay fail");
        ARManager.Instance._superPurchaseNoPause = false;
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_LOADING);

        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_PURCHASE_FAIL_NOTIFY, null);
    }

    public void OnRecoverDLC(PurchaseManager.QueryResult res)
    {
        switch (res)
        {
            case PurchaseManager.QueryResult.TIME_OUT:
                // A timeout stores -1, which the purchase gates treat like not purchased; only
                // TRUE runs the success path.
                instance.DLCPurchased = -1;
                // 查询网络超时提示
                break;
            case PurchaseManager.QueryResult.FALSE:
                instance.DLCPurchased = 0;
                // 非购买状态，无提示，恢复错误提示
                break;
            case PurchaseManager.QueryResult.TRUE:
                instance.DLCPurchased = 1;
                OnPurchaseDLCSuccess();
                break;
            default:
                break;
        }
    }

    //iOS调用SKProductsRequest获取商品信息中的本地价格
    public void GetLocalizedPrice()
    {
        NativeFunctions.GetLocalizedPrice(PurchaseManager.ProductId);
    }

    //iOS返回消息
    public void OnGetLocalizedPrice(string price)
    {
        localizedPrice = price;
    }

    //云控计数
    public JsonData GetCurrentLevelLogData()
    {
        // Unity's object test also treats a destroyed level manager as absent, in which case an
        // empty JsonData is returned.
        if (levelManager)
        {
            return levelManager.logData;
        }
        else
        {
            return new JsonData();
        }

    }
}
