/*
 * Keeps a single GameManager alive across scenes and routes game flow to per-level managers. On
 * Awake it loads several semicolon-separated tables from streaming assets into id-keyed row lists.
 * It then builds one LevelManager per level in a SortedList keyed by level number and restores the
 * saved unlocked level and language. A GameState value decides what happens when a scene finishes
 * loading and what Update does each frame. The Switch* methods change that state and pass the same
 * transition to the current level, while UI, audio, language and share helpers serve other scripts
 * through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Slate;
using System.Linq;
using System;
using LuaInterface;
using LitJson;
using System.Timers;

/// <summary>
/// Only the first instance survives, because InitGame makes later copies destroy themselves, so
/// other scripts read shared state through the static instance property.
/// </summary>
public class GameManager : MonoBehaviour
{
    //GameManager单例
    private static GameManager _instance;
    /// <summary>
    /// A public field as well as the read-only gameState property, so other scripts can assign it
    /// directly; InitGame starts it at CHOOSING_LEVEL.
    /// </summary>
    public GameState _gameState;

    //关卡
    private SortedList<int, LevelManager> _levelManager;

    //工作表
    private Dictionary<int, List<Dictionary<string, string>>> _levelInfo;
    /// <summary>
    /// Like _levelInfo above, each table maps the integer id column to every non-empty row with
    /// that id, and each row maps a header name to its cell text, as built by DecodeCSV.
    /// </summary>
    private Dictionary<int, List<Dictionary<string, string>>> _levelProcessInfo;
    private Dictionary<int, List<Dictionary<string, string>>> _mechanismInfo;
    private Dictionary<int, List<Dictionary<string, string>>> _uiTextInfo;
    private Dictionary<int, List<Dictionary<string, string>>> _subtitleInfo;

    //关卡index
    private int _recLevel;           //已解锁最大关卡
    /// <summary>
    /// Holds a key of _levelManager, not a position in it; it is 0 on the home scene, where no
    /// level is registered.
    /// </summary>
    private int _curLevel;           //当前关卡
    /// <summary>
    /// Key of the highest registered level, taken from the end of the sorted key list after
    /// InitLevelManager.
    /// </summary>
    private int _lastLevel;          //最后一关

    //语言
    private string _language;

    //摄像机
    private Transform _camTransform;

    //声音
    private AudioSource _audioSrc;

    //应用分享
    private bool _jumpFromWechat;
    /// <summary>
    /// These flags are set just before leaving the app to share; OnApplicationPause checks them in
    /// the order WeChat, Facebook, Weibo on resume and clears the one it handles.
    /// </summary>
    private bool _jumpFromFacebook;
    private bool _jumpFromWeibo;

    //UI
    public GameObject loadSubtitlePrefab;
    public GameObject endSubtitlePrefab;
    public GameObject normalHolokitUIPrefab;
    public GameObject normalUIPrefab;
    public GameObject ipxUIPrefab;
    public GameObject normalHomeUIPrefab;
    public GameObject ipxHomeUIPrefab;
    public GameObject gazeCursorPrefab;
    public GameObject userAgreementPrefab;
    public GameObject holoNativeNotifyPrefab;

    public List<GameObject> interactiveObjs;
    public List<GameObject> mechanismObjs;
    public List<GameObject> keyObjs;
    public List<AudioClip> bgms;
    /// <summary>
    /// Rebuilt by InitLanguageDict from the UiTextInfo.csv column names, replacing anything
    /// assigned in the Inspector.
    /// </summary>
    public List<string> languageList;

    //关键物体
    public Dictionary<int, GameObject> newKeyObjAs;
    /// <summary>
    /// InitKeyObjects creates these key-object maps empty; nothing in this class adds entries.
    /// </summary>
    public Dictionary<int, GameObject> newKeyObjBs;
    public Dictionary<int, GameObject> newKeyObjCs;
    // 多语言字体
    public Font normFont;
    public Font thaiFont;
    public Font russianFont;
    /// <summary>
    /// The level UI most recently created by InstantiateUI; the Disable*Btn methods and
    /// HoloNativeNotifyCoroutine search its child hierarchy.
    /// </summary>
    public GameObject UIObj;

    /// <summary>
    /// Tracks whether SetBgmOn or SetBgmOff ran last; InitGame starts it as true.
    /// </summary>
    public bool bgmOn;
    public bool enableListBtn;
    public bool enableHelpBtn;
    // 线索触发器
    public bool enableTriggerBtn;
    public GameObject triggerUIPrefab;
    // 线索触发器触发物体
    public Dictionary<int, GameObject> triggerObjs;



    /*
     * 游戏管理器
     */

    /*
     * enum
     */
    //游戏阶段
    public enum GameState
    {
        // 未开始
        CHOOSING_LEVEL,
        // 读取中，必须
        LOADING_LEVEL,
        // 读取完成，开始游戏
        STARTING_LEVEL,
        // 清除数据，读取数据
        ENDING_LEVEL,
        // 跳转至DLC场景
        TO_DLC,
    }
    /// <summary>
    /// Each value is a row id in UiTextInfo.csv, so SetUIText casts the enum to int to find the
    /// row; ids 9, 20 and 21 have no entry.
    /// </summary>
    public enum UIText
    {
        WAKEUP_TEXT = 1,
        RESET_TEXT = 2,
        SCAN_TEXT = 3,
        SCAN_SUCCESS_TEXT = 4,
        SCAN_FAIL_TEXT = 5,
        EARPHONE_REMIND_TEXT = 6,
        DONATE_TEXT = 7,
        LANGUAGE_TEXT = 8,
        CAMERA_ACCESS_FAIL_TITLE_TEXT = 10,
        PROJECTION_HELP_TITLE_TEXT = 11,
        TIPS_HELP_TITLE_TEXT = 12,
        PROJECTION_HELP_STEP1_TEXT = 13,
        PROJECTION_HELP_STEP2_TEXT = 14,
        TIPS_HELP_STEP1_TEXT = 15,
        TIPS_HELP_STEP2_TEXT = 16,
        LEVEL_SELECT_TEXT = 17,
        SAVE_PHOTO_SUCCESS_TEXT = 18,
        SAVE_PHOTO_FAIL_TEXT = 19,
        CAMERA_ACCESS_FAIL_DESC_TEXT = 22,
        CONFIRM_TEXT = 23,
        CANCEL_TEXT = 24,
        SAVE_PHOTO_TEXT = 25,
        FACEBOOK_NOT_INSTALLED_TEXT = 26,
        WECHAT_NOT_INSTALLED_TEXT = 27,
        WEIBO_NOT_INSTALLED_TEXT = 28,
        DISTANCE_SEVEN_METERS_TEXT = 29,
        DISTANCE_TEN_METERS_TEXT = 30,
        STAY_AWAY_REMIND_TEXT = 31,
        SWITCH_MR_MODE_TEXT = 32,
        SWITCH_AR_MODE_TEXT = 33,
    }
    /*
     * public property
     */
    public static GameManager instance
    {
        get { return _instance; }
    }
    public GameState gameState
    {
        get { return _gameState; }
    }
    public int recLevel
    {
        // Turns the saved level key into a 1-based position in the sorted list. With keys 1..12
        // and _recLevel 5 it returns IndexOfKey(5)+1 = 5, and 0 means nothing is recorded. A saved
        // key that is not registered gives IndexOfKey -1, so the result is also 0.
        get { return _recLevel == 0 ? 0 : _levelManager.IndexOfKey(_recLevel) + 1; }
    }
    public int curLevel
    {
        get { return _curLevel; }
    }
    public int lastLevel
    {
        get { return _lastLevel; }
    }
    public string language
    {
        get { return _language; }
    }
    /// <summary>
    /// Valid only after OnSceneLoaded has set _camTransform from Camera.main.
    /// </summary>
    public Vector3 camPosition
    {
        get { return _camTransform.position; }
    }
    public Quaternion camRotation
    {
        get { return _camTransform.rotation; }
    }
    public Transform camTransform
    {
        get { return _camTransform; }
    }
    public LevelManager curLevelManager
    {
        // Throws KeyNotFoundException while _curLevel is 0, because no level is registered under
        // key 0.
        get { return _levelManager[_curLevel]; }
    }



    /*
     * 初始化方法
    */
    private void InitGame()
    {
        // A second GameManager, such as one placed in a scene loaded later, destroys its own
        // GameObject and skips all setup.
        if (_instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            // Surviving scene loads keeps the sceneLoaded subscription and the loaded tables valid
            // from level to level.
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
            _gameState = GameState.CHOOSING_LEVEL;
            _audioSrc = GetComponent<AudioSource>();
            // Restores the highest reached level key; the default of 0 means no level has been
            // recorded yet.
            _recLevel = SaveLoadManager.Instance.RecLevel.Load(0);
            // Defaults to the system language name, for example "English". InitLanguageDict later
            // checks it against the table columns.
            _language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
            // InitData must run before InitLevelManager, since each level manager receives the
            // loaded tables.
            InitData();
            InitLevelManager();
            // Keys is sorted in ascending order, so its last entry is the highest level number.
            _lastLevel = _levelManager.Keys[_levelManager.Count - 1];
            Debug.Log("record level " + _recLevel + " last level " + _lastLevel);

            _jumpFromWechat = false;
            _jumpFromFacebook = false;
            _jumpFromWeibo = false;

            bgmOn = true;

            InitKeyObjects();
            // Starts the first clip with a fade-in, which needs _audioSrc from above.
            SetBGM(0);

            triggerObjs = new Dictionary<int, GameObject>();
        }
    }
    /// <summary>
    /// The subtitle table is loaded last because its file name uses _language, which
    /// InitLanguageDict may have just reset to English.
    /// </summary>
    private void InitData()
    {
        //开发者填写的csv表
        _levelInfo = new Dictionary<int, List<Dictionary<string, string>>>();
        List<string> csv = LoadCSV(Application.streamingAssetsPath + "/LevelInfo.csv");
        DecodeCSV(csv, _levelInfo);
        //策划填写的backlog表
        _levelProcessInfo = new Dictionary<int, List<Dictionary<string, string>>>();
        csv = LoadCSV(Application.streamingAssetsPath + "/NewLevelProcessInfo.csv");
        DecodeCSV(csv, _levelProcessInfo);
        //机制表
        _mechanismInfo = new Dictionary<int, List<Dictionary<string, string>>>();
        csv = LoadCSV(Application.streamingAssetsPath + "/MechanismInfo.csv");
        DecodeCSV(csv, _mechanismInfo);
        //ui text
        _uiTextInfo = new Dictionary<int, List<Dictionary<string, string>>>();
        csv = LoadCSV(Application.streamingAssetsPath + "/UiTextInfo.csv");
        DecodeCSV(csv, _uiTextInfo);
        InitLanguageDict();
        //subtitle text
        _subtitleInfo = new Dictionary<int, List<Dictionary<string, string>>>();
        csv = LoadCSV(Application.streamingAssetsPath + "/Subtitle_" + _language + ".csv");
        DecodeCSV(csv, _subtitleInfo);
    }
    public static List<string> LoadCSV(string path)
    {
        // Polls isDone in a loop, so the calling frame stalls until the whole file has been read.
        WWW reader = new WWW(path);
        while (!reader.isDone) { };
        // Splits only on CRLF. A file saved with bare LF line endings comes back as a single line,
        // and an empty file gives one empty entry.
        List<string> lines = new List<string>(reader.text.Split(new string[] { "\r\n" }, StringSplitOptions.None));
        reader.Dispose();
        return lines;
    }
    /// <summary>
    /// Row 1 must hold the column names, and data starts at row 5, so rows 0 and 2 to 4 are
    /// skipped. Each data row needs a cell under "id" that parses as an int and at least as many
    /// cells as the header; otherwise int.Parse or the array index throws.
    /// </summary>
    public static void DecodeCSV(List<string> csv, Dictionary<int, List<Dictionary<string, string>>> info)
    {
        //属性行
        string[] attributes = csv[1].Split(';');
        for (int i = 5; i < csv.Count; i++)
        {
            string[] columns = csv[i].Split(';');
            // A row whose cells are all empty, such as a trailing blank line, is skipped before
            // any parsing.
            bool isEmpty = true;
            foreach (string str in columns)
            {
                if (str.Length != 0)
                {
                    isEmpty = false;
                    break;
                }
            }
            if (isEmpty) continue;

            Dictionary<string, string> dict = new Dictionary<string, string>();
            for (int j = 0; j < attributes.Length; j++)
            {
                string attr = attributes[j];
                string value = columns[j];
                // If two header cells share a name, the later column's value overwrites the
                // earlier one.
                dict[attr] = value;
            }
            // For example, a row whose id cell is "3" is appended to info[3].
            int id = int.Parse(dict["id"]);
            if (!info.ContainsKey(id))
            {
                info.Add(id, new List<Dictionary<string, string>>());
            }
            // Rows that share an id are kept in file order; the lookups in this class read only
            // index 0, the first such row.
            info[id].Add(dict);
        }
    }
    void InitLevelManager()
    {
        // Each level class gets its level number and the four shared tables, and its level
        // property becomes its key. The keys run 1 to 12 with no gaps, so position equals key
        // minus one; onChooseLevel and LoadNextScene convert between the two through the sorted
        // list.
        _levelManager = new SortedList<int, LevelManager>();
        //第一关
        ILevelManager ilevel = new ILevelManager(1, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        // SortedList.Add throws on a duplicate key, so each level number can be registered only
        // once.
        _levelManager.Add(ilevel.level, ilevel);
        //第二关
        HeartLevelManager heartlevel = new HeartLevelManager(2, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(heartlevel.level, heartlevel);
        //第三关
        PaintLevelManager paintlevel = new PaintLevelManager(3, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(paintlevel.level, paintlevel);
        //第四关
        SacrificeLevelManager sacrificelevel = new SacrificeLevelManager(4, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(sacrificelevel.level, sacrificelevel);
        //第五关
        CycleLevelManager cyclelevel = new CycleLevelManager(5, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(cyclelevel.level, cyclelevel);
        //第六关
        StageLevelManager stagelevel = new StageLevelManager(6, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(stagelevel.level, stagelevel);
        //第七关
        DeskLevelManager desklevel = new DeskLevelManager(7, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(desklevel.level, desklevel);
        //第八关
        SandLevelManager sandlevel = new SandLevelManager(8, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(sandlevel.level, sandlevel);
        //第十一关
        ChurchLevelManager churchlevel = new ChurchLevelManager(9, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(churchlevel.level, churchlevel);
        //第拾贰关
        FireLevelManager firelevel = new FireLevelManager(10, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(firelevel.level, firelevel);
        //第拾叁关
        TowerLevelManager towerlevel = new TowerLevelManager(11, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(towerlevel.level, towerlevel);
        //第拾肆关
        YuMeLevelManager yumelevel = new YuMeLevelManager(12, _levelInfo, _levelProcessInfo, _mechanismInfo, _subtitleInfo);
        _levelManager.Add(yumelevel.level, yumelevel);
    }
    private void InitLanguageDict()
    {
        languageList = new List<string>();
        // The language names are the column names of the first row with id 1 in UiTextInfo.csv,
        // with the id column left out.
        foreach (var keyitem in _uiTextInfo[1][0])
        {
            if (keyitem.Key != "id")
            {
                languageList.Add(keyitem.Key);
            }
        }
        // An unsupported saved or system language falls back to English. The fallback is saved, so
        // the next launch starts with English.
        if (languageList.IndexOf(_language) == -1)
        {
            _language = "English";
            SaveLoadManager.Instance.Language.Save(_language);
        }
        Debug.Log("init language: " + _language);
    }
    void InitKeyObjects()
    {
        newKeyObjAs = new Dictionary<int, GameObject>();
        newKeyObjBs = new Dictionary<int, GameObject>();
        newKeyObjCs = new Dictionary<int, GameObject>();
    }



    /*
     * 分享图片
     */
    public void SharePicToWechat(string path)
    {
        // 临时
        Debug.Log("share wechat path " + path);
    }
    public void SharePicToFacebook(string path)
    {
        // 临时
        Debug.Log("share facebook path " + path);
        // Returns before any state changes when the platform check fails.
        if (!SharePlatformInstalled("Facebook"))
            return;
        ARManager.Instance._pauseBound = 30d;
        // OnApplicationPause reads this flag when the app resumes after sharing.
        _jumpFromFacebook = true;
        FBshare(path);
    }
    private void FBshare(string path)
    {
    }
    public void SharePicToWeibo(string path)
    {
        // 临时
        Debug.Log("share weibo path " + path);
    }
    bool SharePlatformInstalled(string platform)
    {
        return true;
    }
    /*
     * SceneManager更新
     */
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        //寻找摄像机
        _camTransform = Camera.main.gameObject.transform;

        // 根据GameState分类处理情况_recLevel<=_curLevel返回起始页面
        switch (_gameState)
        {
            // The home scene builds the level-0 UI only while this object is active, then resets
            // _curLevel to 0. It switches to TO_DLC when NewGameManager's object is active.
            case GameState.CHOOSING_LEVEL:
                bool isIphoneX = NativeFunctions.IsIphoneX();
                if(gameObject.activeInHierarchy)
                    InstantiateUI(0, false, isIphoneX);

                _curLevel = 0;

                // Once TO_DLC is set, later scene loads do nothing here until another method sets
                // a different state.
                if (NewGameManager.instance.gameObject.activeInHierarchy)
                    _gameState = GameState.TO_DLC;
                break;
            case GameState.LOADING_LEVEL:
                Debug.Log("current level " + _curLevel);
                // Requires the loaded scene to contain an object named exactly "ARManager ARkit"
                // with a SceneLoader; otherwise Find returns null and GetComponent throws.
                GameObject.Find("ARManager ARkit").GetComponent<SceneLoader>().SceneLoadRequest(_curLevel);
                break;
            case GameState.STARTING_LEVEL:
                break;
            case GameState.ENDING_LEVEL:
                break;
            case GameState.TO_DLC:
                break;
        }


    }

    /*
     * 分享成功后，跳转至游戏
     */
    private void OnApplicationPause(bool pause)
    {
        // Runs only when the app resumes. The if/else chain lets at most one share report fire per
        // resume.
        if (!pause)
        {
            // A new CutsceneController is created on every resume, even when no flag is set.
            CutsceneController _cutsceneController = new CutsceneController();
            if (_jumpFromWechat)
            {
                //Wechat_return..
                //还没有分享回调,100%完成分享操作
                UnisdkManager.Instance.SendPlayerCompleteShare("weixin", 1);
                _jumpFromWechat = false;
                _cutsceneController.instance("ReturnFromWechat");
                _cutsceneController.PlayOnlyOneSection("Intro");
            }
            else if (_jumpFromFacebook)
            {
                // Facebook_return..
                UnisdkManager.Instance.SendPlayerCompleteShare("facebook", 1);
                _jumpFromFacebook = false;
                _cutsceneController.instance("ReturnFromFacebook");
                _cutsceneController.PlayOnlyOneSection("Intro");
            }
            else if (_jumpFromWeibo)
            {
                // weibo_return..
                UnisdkManager.Instance.SendPlayerCompleteShare("weibo", 1);
                _jumpFromWeibo = false;
                _cutsceneController.instance("ReturnFromWeibo");
                _cutsceneController.PlayOnlyOneSection("Intro");
            }
            else
            {
                // testCase_return..
            }
        }
    }

    /*
     * Update
     */
    void LevelUpdate()
    {
        // Called every frame from Update. Only STARTING_LEVEL does any work, so level steps
        // advance only after SwitchLoadingToStartingState or onEnterLevel has set that state.
        switch (_gameState)
        {
            case GameState.CHOOSING_LEVEL:
                break;
            case GameState.LOADING_LEVEL:
                break;
            case GameState.STARTING_LEVEL:
                _levelManager[_curLevel].ActivateStep();
                break;
            case GameState.ENDING_LEVEL:
                break;
        }
    }



    /*
     * 自动执行
     */
    void Awake()
    {
        // Setup runs in Awake so that other objects' Start methods already find
        // GameManager.instance assigned.
        InitGame();
    }
    void Start()
    {

    }
    void Update()
    {
        LevelUpdate();
    }

    /*
     * public method
     */
    //将lua数组/字典转换为List
    public static void LuaTableToList<T>(string table, List<T> result)
    {
        if (table.Length == 0) return;
        // Creates a new Lua state on every call, evaluates the string as a Lua expression and
        // disposes the state once the values are read. An empty string returns early, leaving
        // result unchanged. Each value is converted with Convert.ChangeType, so numbers from Lua
        // can be stored as int.
        LuaState lua = new LuaState();
        // The string must be a valid Lua expression; for example, "{1,2,3}" gives three values,
        // each converted to T.
        lua.DoString("data = " + table);
        LuaTable luatable = (LuaTable)lua["data"];
        foreach (object id in luatable.Values)
        {
            result.Add((T)Convert.ChangeType(id, typeof(T)));
        }
        lua.Dispose();
    }
    /// <summary>
    /// Performs the same conversion as the string overload, but on an existing table, without
    /// creating or disposing a Lua state.
    /// </summary>
    public static void LuaTableToList<T>(LuaTable table, List<T> result)
    {
        foreach (object id in table.Values)
        {
            result.Add((T)Convert.ChangeType(id, typeof(T)));
        }
    }
    //交换两个值
    public static void Swap<T>(ref T arg1, ref T arg2)
    {
        T temp = arg1;
        arg1 = arg2;
        arg2 = temp;
    }

    // GameObject模块
    public void SwitchChoosingToLoadingState()
    {
        // The global state changes first, then the same transition is passed to the current level.
        _gameState = GameState.LOADING_LEVEL;
        _levelManager[_curLevel].SwitchChoosingToLoadingState();
    }
    public void SwitchLoadingToStartingState()
    {
        _gameState = GameState.STARTING_LEVEL;
        _levelManager[_curLevel].SwitchLoadingToStartingState();
    }
    public void SwitchStartingToEndingState()
    {
        _gameState = GameState.ENDING_LEVEL;
        _levelManager[_curLevel].SwitchStartingToEndingState();
    }
    public void SwitchEndingToLoadingState()
    {
        _gameState = GameState.LOADING_LEVEL;
        // Progress is saved here, when leaving ENDING_LEVEL, before the next level loads.
        Save();
        _levelManager[_curLevel].SwitchEndingToLoadingState();
    }
    public GameObject InstantiateLoadSubtitle()
    {
        // Both subtitle prefabs spawn at the world origin with no rotation.
        return Instantiate(loadSubtitlePrefab, Vector3.zero, Quaternion.identity);
    }
    public GameObject InstantiateEndSubtitle()
    {
        return Instantiate(endSubtitlePrefab, Vector3.zero, Quaternion.identity);
    }

    // UI操作
    public void InstantiateUI(int level, bool isHolokit, bool isIpx)
    {
        // Level 0 adds a home UI on top of the regular UI chosen below.
        if (level == 0)
        {
            if (isIpx)
            {
                Instantiate(ipxHomeUIPrefab);
            }
            else
            {
                Instantiate(normalHomeUIPrefab);
            }
        }

        // In HoloKit mode on level 0, no new UI is created, so UIObj keeps whatever it held
        // before.
        if (isHolokit)
        {
            if (level != 0)
            {
                UIObj = Instantiate(normalHolokitUIPrefab);
            }
        }
        else if (isIpx)
        {
            UIObj = Instantiate(ipxUIPrefab);
        }
        else
        {
            UIObj = Instantiate(normalUIPrefab);
        }

        // The three share buttons are hidden for every level and layout.
        Transform trans = UIObj.transform.Find("PictureUI/SharePlatform");
        trans.Find("Wechat").gameObject.SetActive(false);
        trans.Find("Weibo").gameObject.SetActive(false);
        trans.Find("Facebook").gameObject.SetActive(false);

        // 反选配置表
        if (!enableListBtn && !isHolokit) DisableListBtn();
        if (!enableHelpBtn && !isHolokit) DisableHelpBtn();

        // 线索按钮配置
        if (!enableTriggerBtn && !isHolokit) DisableTriggerBtn();

        // The level number passed in is compared here. Level 0 also hides the list and trigger
        // buttons when they are enabled, so the home screen hides them in every case. Level 12
        // does the same for the trigger button, and any other level resets the TestScript timer
        // and help flag.
        switch (level)
        {
            case 0:
                if (!isHolokit)
                {
                    UIObj.transform.Find("mainUI").GetComponent<TriggerUIManager>().enabled = false;
                }

                if (enableListBtn && !isHolokit) DisableListBtn();
                if (enableTriggerBtn && !isHolokit) DisableTriggerBtn();

                break;
            case 12:
                if (enableTriggerBtn && !isHolokit) DisableTriggerBtn();
                break;
            default:
                if (!isHolokit)
                {
                    UIObj.transform.Find("mainUI").GetComponent<TestScript>().timer = 0;
                    UIObj.transform.Find("mainUI").GetComponent<TestScript>().helpActivate = false;
                }
                break;
        }
    }
    /// <summary>
    /// This method and the two after it find buttons by fixed child paths under UIObj; if a name
    /// changes in the prefab, Find returns null.
    /// </summary>
    public void DisableListBtn()
    {
        UIObj.transform.Find("mainUI/ListBtn").gameObject.SetActive(false);
    }
    public void DisableHelpBtn()
    {
        UIObj.transform.Find("mainUI/HelpBtn").gameObject.SetActive(false);
    }
    public void DisableTriggerBtn()
    {
        UIObj.transform.Find("mainUI/triggerBtn/triggerOutline").gameObject.SetActive(false);
        UIObj.transform.Find("mainUI/triggerBtn/Effect_button_tianchong_end").gameObject.SetActive(false);
        UIObj.transform.Find("mainUI/triggerBtn/Effect_button_tianchong_dianji").gameObject.SetActive(false);
        UIObj.transform.Find("mainUI/triggerBtn/Effect_button_tianchong").gameObject.SetActive(false);
    }

    // 场景模块
    public void PrepareLoadNextScene()
    {
        UnisdkManager.Instance.SendPlayerCompleteLevel();
        // Moves to the next key in sorted order, for example from 4 to 5. Calling it on the last
        // level indexes past the end of Keys and throws ArgumentOutOfRangeException.
        _curLevel = _levelManager.Keys[_levelManager.IndexOfKey(_curLevel) + 1];
        Debug.Log("current level " + _curLevel);
        SceneLoader.Instance.SceneDestroy();
    }
    public void LoadNextScene()
    {
        // Loads the scene at build index position plus one, so level key 1 at position 0 loads
        // build index 1. The build settings must therefore list the level scenes after the home
        // scene, in key order.
        SceneManager.LoadSceneAsync(_levelManager.IndexOfKey(_curLevel) + 1);
    }
    public void LoadInitScene()
    {
        // The state is set before loading, so OnSceneLoaded sees CHOOSING_LEVEL and builds the
        // home UI; every level is reset before the load starts.
        _gameState = GameState.CHOOSING_LEVEL;
        foreach (var level in _levelManager)
        {
            level.Value.onResetLevel();
        }
        SceneManager.LoadSceneAsync("Res/Level/level_100/level100");
    }
    // 存储模块
    public void Save()
    {
        // Only ever raises the record. Replaying an earlier level never lowers _recLevel, and
        // nothing is written when the current key is not higher.
        if (_recLevel < _curLevel)
        {
            _recLevel = _curLevel;
            SaveLoadManager.Instance.RecLevel.Save(_recLevel);
        }
    }
    public void Reset()
    {
        // Clears only the stored value; _recLevel in memory keeps its old value.
        SaveLoadManager.Instance.RecLevel.Save(0);
    }
    public string SetUIText(UIText textId)
    {
        // Reloads the saved language on each call, with the current value as the default, so a
        // language saved elsewhere applies to the next lookup.
        _language = SaveLoadManager.Instance.Language.Load(_language);
        // Reads the first row for the id and the column named after the language; a missing id or
        // language column throws KeyNotFoundException.
        return _uiTextInfo[(int)textId][0][_language];
    }
    public string SetUIText(UIText textId, string language)
    {
        return _uiTextInfo[(int)textId][0][language];
    }
    public Dictionary<string, string> SetSubtitleText()
    {
        // Returns the first subtitle row whose id equals the current level key.
        return _subtitleInfo[_curLevel][0];
    }

    // 音频模块
    public void SetBGM(int levelId)
    {
        // The id is a position in the bgms list; an id past the end is ignored instead of
        // throwing.
        if (levelId >= bgms.Count) return;
        StartCoroutine(SwitchBGM(bgms[levelId]));
    }
    public void SetBgmOff()
    {
        // Mutes through AudioListener.volume, which silences every audio source, not only the BGM.
        AudioListener.volume = 0;
        bgmOn = false;
    }
    public void SetBgmOn()
    {
        AudioListener.volume = 1.0f;
        bgmOn = true;
    }
    public void SetBgmVolume(float volume)
    {
        AudioListener.volume = volume;
    }
    public float GetBgmVolume()
    {
        return AudioListener.volume;
    }
    public void SetSE(string name)
    {
        // Expects a child named SoundEffects that holds a child with the given name carrying an
        // AudioSource.
        Transform se = transform.Find("SoundEffects");
        se.Find(name).GetComponent<AudioSource>().Play();
    }

    // 主体操作
    public bool onChooseLevel(int id)
    {
        Debug.Log("id " + id);
        // The id is a 1-based position from level select, so id 3 maps to Keys[2], which is key 3
        // with the current registrations. The method always returns true.
        _curLevel = _levelManager.Keys[id - 1];
        SwitchChoosingToLoadingState();
        return true;
    }
    public void onChooseMechanism(int id)
    {
        Debug.Log("onChooseMechanism " + id);
        _levelManager[_curLevel].onChooseMechanism(id);
    }

    public void onDragMechanism(int id, int direction)
    {
        Debug.Log("onDragMechanism " + id);
        _levelManager[_curLevel].onDragMechanism(id, direction);
    }

    public void onEnterLevel()
    {
        // Sets STARTING_LEVEL directly, without calling the level's SwitchLoadingToStartingState
        // as the Switch methods do.
        _gameState = GameState.STARTING_LEVEL;
    }
    public void onBackToChooseLevel()
    {
        if (HoloModeSwitch.Instance.InHoloKitMode)
            UIObj.GetComponent<HoloUIManager>().DeactivateUI();

        // Needs a scene object named ui_animafog with an Animator. BackAppear restarts from time 0
        // on the default layer, and LevelSelectManager is reset 2 seconds later.
        GameObject effect = GameObject.Find("ui_animafog");
        Animator animator = effect.GetComponent<Animator>();
        animator.Play("BackAppear", -1, 0f);
        instance.SetSE("Mist");
        StartCoroutine(ResetLevelSelectMgr());
    }

    private IEnumerator ResetLevelSelectMgr()
    {
        yield return new WaitForSeconds(2f);
        LevelSelectManager.Reset();
    }

    public void BackToChooseLevel()
    {
        // Resets every level, the anchor, the scene loader and the skybox before loading the home
        // scene. OnSceneLoaded then builds the home UI, because the state is already
        // CHOOSING_LEVEL.
        _gameState = GameState.CHOOSING_LEVEL;
        foreach (var level in _levelManager)
        {
            level.Value.onResetLevel();
        }
        MiniAncor.Instance.Reset();
        SceneLoader.Instance.Reset();
        SkyboxController.Instance.FadeOut();
        SceneManager.LoadSceneAsync("Res/Level/level_100/level100");
        // BGM 0 fades in while the home scene loads.
        SetBGM(0);
    }

    public void onResetLevel()
    {
        // Resets only the current level, then re-enters loading by the same path used when a level
        // is chosen.
        _levelManager[_curLevel].onResetLevel();
        SwitchChoosingToLoadingState();
    }
    public float onCalEffectPercent(out int index)
    {
        return _levelManager[_curLevel].onCalEffectPercent(out index);
    }
    public float onCalEffectPercent(int id)
    {
        return _levelManager[_curLevel].onCalEffectPercent(id);
    }
    public void onSetKeyObjects()
    {
        _levelManager[_curLevel].onSetKeyObjects();
    }

    /// <summary>
    /// Only the subtitle table is rebuilt, because UI texts are looked up per call and follow the
    /// saved language. The new value is not checked against languageList here.
    /// </summary>
    public void onChangeLanguage(string language)
    {
        _language = language;
        _subtitleInfo = new Dictionary<int, List<Dictionary<string, string>>>();
        List<string> csv = LoadCSV(Application.streamingAssetsPath + "/Subtitle_" + _language + ".csv");
        DecodeCSV(csv, _subtitleInfo);
        SaveLoadManager.Instance.Language.Save(_language);
    }
    //修改字体
    public void ChangeFont(Text obj)
    {
        // Only Thai and Russian get special fonts; every other language, including unknown ones,
        // uses normFont.
        if (_language == "Thai")
        {
            obj.font = thaiFont;
        }
        else if (_language == "Russian")
        {
            obj.font = russianFont;
        }
        else { obj.font = normFont; }
    }
    //修改字符串
    public string ProcessString(string str)
    {
        // Removes every double quote and turns the two-character sequence backslash-n into a real
        // newline. For example, "Hi\nthere" with quotes becomes Hi and there on two lines.
        Dictionary<string, string> replacements = new Dictionary<string, string>();
        replacements.Add("\"", string.Empty);
        replacements.Add("\\n", "\n");
        return replacements.Aggregate(str, (current, replacement) =>
        {
            return current.Replace(replacement.Key, replacement.Value);
        });
    }

    public void RequestReview()
    {
        // Moves from ending to loading through SwitchEndingToLoadingState, which also saves
        // progress.
        SwitchEndingToLoadingState();
    }
    // 围绕物体中心Y轴转动
    public void RotateRoundY(GameObject obj, float angle, float time, Action func)
    {
        // Turns obj by angle degrees about its local Y axis over time seconds, then calls func.
        StartCoroutine(RotateRoundYCoroutine(obj, angle, time, func));
    }
    public void HoloNativeNotify(string text, float time = 2f)
    {
        StartCoroutine(HoloNativeNotifyCoroutine(text, time));
    }

    IEnumerator RotateRoundYCoroutine(GameObject obj, float angle, float time, Action func)
    {
        // Uses a constant speed of angle/time degrees per second, so 90 over 2 seconds gives 45
        // per second; time must be above 0.
        Vector3 rotation = new Vector3(0f, angle / time, 0f);
        float passTime = 0;
        // The loop keeps going while passTime <= time, so the last frame's step can carry the turn
        // a little past angle. func runs once, after the loop ends.
        while (passTime <= time)
        {
            obj.transform.Rotate(rotation * Time.deltaTime);
            passTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        func();
    }

    /*
     * Coroutine方法
     */
    IEnumerator SwitchBGM(AudioClip clip)
    {
        // The timer grows by 0.5 per second, so Lerp reaches its end after about 2 seconds; a full
        // fade-out and a full fade-in each take that long.
        float timer = 0f;
        //fade out
        if (_audioSrc.isPlaying)
        {
            // The fade-out always starts from full volume via Lerp(1,0,0), whatever the current
            // volume is, and runs only when something is already playing.
            while (_audioSrc.volume > 0f)
            {
                _audioSrc.volume = Mathf.Lerp(1, 0, timer);
                timer += 0.5f * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            _audioSrc.Stop();
        }
        //fade in
        _audioSrc.volume = 0f;
        _audioSrc.clip = clip;
        _audioSrc.loop = true;
        _audioSrc.Play();
        timer = 0f;
        // Ends once volume reaches 1, which happens because Lerp clamps the timer at 1.
        while (_audioSrc.volume < 1f)
        {
            _audioSrc.volume = Mathf.Lerp(0, 1, timer);
            timer += 0.5f * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator HoloNativeNotifyCoroutine(string text, float time = 2f)
    {
        // Hides the level UI while the notification shows, then destroys the notification after
        // time seconds; UIObj is not reactivated here.
        UIObj.SetActive(false);
        GameObject obj = Instantiate(holoNativeNotifyPrefab);
        obj.transform.Find("Panel/Text").GetComponent<Text>().text = text;
        yield return new WaitForSeconds(time);
        Destroy(obj);
    }

    public void OnSetTriggerObjects()
    {
        _levelManager[_curLevel].OnSetTriggerObjects();
    }

    public JsonData GetCurrentLevelLogData()
    {
        LevelManager manager = null;
        // Returns the current level's logData, or a new empty JsonData when _curLevel is not a
        // registered key, such as 0 on the home scene.
        if (_levelManager.TryGetValue(_curLevel, out manager))
        {
            return manager.logData;
        }
        return new JsonData();
    }
}
