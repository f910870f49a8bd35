/*
 * Keeps one persistent NewUIManager that opens, hides and looks up UI screens by UITYPE. Screen
 * prefabs, handler type names, default configs and fonts are edited as lists, because Unity does
 * not serialize Dictionary fields. The lists are rebuilt into dictionaries after deserialization
 * and flattened back before serialization. LoadUI clones a screen, names it after its UITYPE,
 * attaches the handler component, and calls InitData and then ShowUI. Every later lookup (FindUI,
 * CheckUI, UnLoadUI) finds that screen again through GameObject.Find on the same name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewUIManager : MonoBehaviour, ISerializationCallbackReceiver
{
    /// <summary>
    /// Language names are compared with == against the value SaveLoadManager.Language returns, so
    /// the match is exact and case-sensitive; the handlers use THAI and RUSSIAN to pick a font.
    /// </summary>
    public static class UILANGUAGE
    {
        public static readonly string ENGLISH = "English";
        public static readonly string CHINESESIMPLIFIED = "ChineseSimplified";
        public static readonly string CHINESETRADITIONAL = "ChineseTraditional";
        public static readonly string FRENCH = "French";
        public static readonly string ITALIAN = "Italian";
        public static readonly string GERMAN = "German";
        public static readonly string SPANISH = "Spanish";
        public static readonly string JAPANESE = "Japanese";
        public static readonly string KOREAN = "Korean";
        public static readonly string PORTUGESE = "Portugese";
        public static readonly string RUSSIAN = "Russian";
        public static readonly string ARABIC = "Arabic";
        public static readonly string THAI = "Thai";
    }

    /// <summary>
    /// Values are explicit and not in declaration order. They are the row ids the screens pass to
    /// UI_Language_Data.GetData, so renumbering breaks those lookups.
    /// </summary>
    public enum UITEXTTYPE
    {
        // distance
        DISTANCE_SEVEN_METERS_TEXT = 29,
        DISTANCE_TEN_METERS_TEXT = 30,
        STAY_AWAY_REMIND_TEXT = 31,

        UI_TEXT_CHINA_CHAPTER = 34,

        UI_SWITCH_NOTIFY_TEXT = 63,

        // ios
        UI_TEXT_SPRING_FESTIVAL_IOS = 35,

        // dlc
        UI_TEXT_PURCHASE_HINT = 36,
        UI_TEXT_DLC_BANNAR = 37,
        UI_TEXT_PURCHASE = 38,
        UI_TEXT_PURCHASED = 39,
        UI_TEXT_RECOVER = 40,
        UI_TEXT_AUTO_RECOVER_PURCHASE = 41,
        UI_TEXT_RECOVER_SUCCESS = 42,
        UI_TEXT_RECOVER_FAIL = 43,
        UI_TEXT_RECOVER_TIMEOUT = 44,

        UI_TEXT_DLC_HINT_IOS = 45,
        UI_TEXT_DLC_PRICE = 46,

        UI_TEXT_ITEM_COLLECT = 48,

        UI_TEXT_TO_BE_CONTINUED = 49,

        UI_TEXT_PURCHASE_FAIL = 50,

        UI_TEXT_AD_IOS = 52,

        // android
        UI_TEXT_CAMERA_ACCESS_FAIL_DESC_ANDROID = 56,

        UI_TEXT_DLC_HINT_ANDROID = 58,
        UI_TEXT_SPRING_FESTIVAL_ANDROID = 59,

        UI_TEXT_EARPHONE_REMIND_ANDROID = 60,
        UI_TEXT_EXIT_REMIND_ANDROID = 61,

        UI_TEXT_AD_ANDROID = 62,

        UI_TEXT_LEVEL1_HELP = 64,
        UI_TEXT_CANNOT_TRIGGER = 65
    }

    /// <summary>
    /// Keys into the font table built from UIFontList; GetFont looks them up.
    /// </summary>
    public enum UIFONTTYPE
    {
        HYXiaoLiShuJ = 0,
        HYXiaoLiShuF = 1,
        DFPYuanW5GB = 2,
        TAHOMA = 3,
        Arial = 4
    }

    /// <summary>
    /// Each member's name also becomes the GameObject name of its instantiated screen, so renaming
    /// a member changes what GameObject.Find locates. The implicit values set the order of the
    /// entries OnBeforeSerialize writes.
    /// </summary>
    public enum UITYPE
    {
        UI_PURCHASE_NOTIFY,

        UI_PURCHASE_BUTTON,

        UI_PURCHASE_MENU,
        UI_PURCHASE_STORE_DETERMINE,

        UI_END_SUBTITLE_CHINESE,
        UI_END_SUBTITLE_FOREIGN,

        UI_START_SUBTITLE_CHINESE,
        UI_START_SUBTITLE_FOREIGN,

        UI_LOADING,

        UI_AUTO_RECOVER_PURCHASE_NOTIFY,
        UI_RECOVER_SUCCESS_NOTIFY,
        UI_RECOVER_FAIL_NOTIFY,
        UI_RECOVER_TIMEOUT_NOTIFY,

        UI_COLLECT_BUTTON,
        UI_COLLECT_MENU,
        UI_COLLECT_NOTIFY,
        UI_PURCHASE_FAIL_NOTIFY,

        UI_STAY_BG_RESCAN_NOTIFY,
        UI_DISTANCE_SEVEN_NOTIFY,
        UI_DISTANCE_TEN_NOTIFY,

        UI_QUESTION_BUTTON,
        UI_CANNOT_TRIGGER_NOTIFY
    }

    /// <summary>
    /// Settings handed to a handler's InitData; LoadUI falls back to the per-screen copy in UICore
    /// when the caller passes none.
    /// </summary>
    [Serializable]
    public class UIConfig
    {
        public string titleText;
        public float fadeInTime;
        public float durationTime;
        public float fadeOutTime;
        public int src;
    }

    /// <summary>
    /// Per-screen entry: the prefab to clone, the handler class name and the default UIConfig. The
    /// handler name is resolved with Type.GetType, so it must name a type reachable from this
    /// assembly or be assembly-qualified.
    /// </summary>
    [Serializable]
    public class UICore
    {
        public GameObject UIObject;
        public string UIHandler;
        public UIConfig UIData;
    }

    /// <summary>
    /// Set by the first Awake only; a later instance destroys itself, so this keeps pointing at the
    /// original.
    /// </summary>
    private static NewUIManager _instance;

    public static NewUIManager instance
    {
        get { return _instance; }
    }

    // 所有UI的Prefab和处理脚本的控制类
    [SerializeField] public List<UIDataDictListEntry> UIDataList;
    /// <summary>
    /// Runtime lookup rebuilt from UIDataList in OnAfterDeserialize; the list is what Unity
    /// actually stores.
    /// </summary>
    private Dictionary<UITYPE, UICore> _UIData = new Dictionary<UITYPE, UICore>();

    [Serializable]
    public class UIDataDictListEntry : DictListEntry<UITYPE, UICore>
    {
        public UIDataDictListEntry(UITYPE k, UICore v) : base(k, v)
        {
        }
    }

    public List<UIFontDictListEntry> UIFontList;
    private Dictionary<UIFONTTYPE, Font> _UIFont = new Dictionary<UIFONTTYPE, Font>();

    [Serializable]
    public class UIFontDictListEntry : DictListEntry<UIFONTTYPE, Font>
    {
        public UIFontDictListEntry(UIFONTTYPE k, Font v) : base(k, v)
        {
        }
    }

    public GameObject IpxHomeUIPrefab;
    public GameObject HomeUIPrefab;
    public GameObject DLCSubtitleAniPrefab;

    /// <summary>
    /// Singleton guard: a second manager destroys its own GameObject and returns before touching
    /// _instance, while the first survives scene loads.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// If an active object with the type's name exists, this only calls ShowUI again, so cfg is
    /// ignored in that case. Otherwise it clones the prefab, attaches the handler and runs InitData
    /// before ShowUI. _UIData[type] throws KeyNotFoundException for a type with no entry, and the
    /// added handler must derive from BaseUIHandler for GetComponent to find it.
    /// </summary>
    public GameObject LoadUI(UITYPE type, UIConfig cfg = null)
    {
        GameObject ui = FindUI(type);

        if (ui == null)
        {
            ui = Instantiate(_UIData[type].UIObject);

            Type handlerType = Type.GetType(_UIData[type].UIHandler);

            // Renaming matters because Instantiate names the clone with a "(Clone)" suffix, which
            // FindUI, CheckUI and UnLoadUI would not match.
            ui.name = type.ToString();
            ui.AddComponent(handlerType);

            // 使用谁传过来的数据 还是使用 Prefab上的UIData
            if (cfg == null)
                cfg = _UIData[type].UIData;

            ui.GetComponent<BaseUIHandler>().InitData(cfg);
            ui.GetComponent<BaseUIHandler>().ShowUI();
        }
        else
        {
            ui.GetComponent<BaseUIHandler>().ShowUI();
        }

        return ui;
    }

    /// <summary>
    /// Only calls the handler's HideUI, and that handler decides whether the object survives
    /// (PurchaseMenuHandler destroys itself). Does nothing when no active object has the name.
    /// </summary>
    public void UnLoadUI(UITYPE type)
    {
        GameObject ui = GameObject.Find(type.ToString());

        if (ui)
        {
            ui.GetComponent<BaseUIHandler>().HideUI();
        }
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so a screen hidden by deactivation reports false
    /// here, while one hidden by disabling its canvas still reports true.
    /// </summary>
    public bool CheckUI(UITYPE type)
    {
        GameObject ui = GameObject.Find(type.ToString());
        return (ui ? true : false);
    }

    public GameObject FindUI(UITYPE type)
    {
        return GameObject.Find(type.ToString());
    }

    /// <summary>
    /// Picks the notch-layout prefab when NativeFunctions reports an iPhone X. Unlike LoadUI, the
    /// clone gets no UITYPE name or handler, so FindUI cannot locate it.
    /// </summary>
    public GameObject LoadHomeUI()
    {
        Debug.Log("LoadHomeUI");
        GameObject prefab;
        if (NativeFunctions.IsIphoneX())
        {
            prefab = IpxHomeUIPrefab;
        }
        else
        {
            prefab = HomeUIPrefab;
        }

        GameObject ret = Instantiate(prefab);
        ret.SetActive(true);
        return ret;
    }

    public GameObject LoadDLCSubtitleAni()
    {
        return Instantiate(DLCSubtitleAniPrefab);
    }

    /// <summary>
    /// Throws KeyNotFoundException for a type absent from UIFontList. It can return null because
    /// OnBeforeSerialize writes null for unassigned fonts, which is why callers null-check the
    /// result.
    /// </summary>
    public Font GetFont(UIFONTTYPE type)
    {
        return _UIFont[type];
    }

    #region 序列化和反序列化

    // 序列化回调
    public void OnBeforeSerialize()
    {
        // 从Dictionary到List
        UIDataList.Clear();
        // Writes one entry per enum member in declaration order, using null for types absent from
        // the dictionary, so the inspector shows a slot for every screen; with the 22 UITYPE
        // members this always yields 22 entries.
        foreach (UITYPE type in Enum.GetValues(typeof (UITYPE)))
        {
            if (_UIData.ContainsKey(type))
            {
                UIDataList.Add(new UIDataDictListEntry(type, _UIData[type]));
            }
            else
            {
                UIDataList.Add(new UIDataDictListEntry(type, null));
            }
        }

        UIFontList.Clear();
        // Same rebuild for fonts, giving five entries, one per UIFONTTYPE member.
        foreach (UIFONTTYPE type in Enum.GetValues(typeof (UIFONTTYPE)))
        {
            if (_UIFont.ContainsKey(type))
            {
                UIFontList.Add(new UIFontDictListEntry(type, _UIFont[type]));
            }
            else
            {
                UIFontList.Add(new UIFontDictListEntry(type, null));
            }
        }
    }

    // 反序列化回调
    public void OnAfterDeserialize()
    {
        //  从List到Dictionary
        _UIData.Clear();
        // Dictionary.Add throws ArgumentException if the list holds the same key twice, for
        // example after a duplicate row is added in the inspector; the preceding Clear keeps
        // repeated deserialization from colliding with old keys.
        foreach (UIDataDictListEntry uiData in UIDataList)
        {
            _UIData.Add(uiData.key, uiData.value);
        }

        _UIFont.Clear();
        foreach (UIFontDictListEntry uiFont in UIFontList)
        {
            _UIFont.Add(uiFont.key, uiFont.value);
        }
    }

    #endregion
}
