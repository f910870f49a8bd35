/*
 * Keeps named PlayerPrefs keys on one persistent singleton. IntKey reads and writes PlayerPrefs
 * directly on each call. StrKey caches its string inside the struct after the first load or save.
 * Instance finds the component or creates it, and Awake destroys duplicates.
 */
using UnityEngine;

public class SaveLoadManager : MonoBehaviour
{
    private static SaveLoadManager _instance ;
    public IntKey RecLevel = new IntKey("RecLevel");
    public IntKey DlcRecLevel = new IntKey("DlcRecLevel");
    public IntKey FirstOpenFlag = new IntKey("FirstOpenFlag");//上次退出时的通知存档
    public IntKey LogoutTime = new IntKey("LogoutTime");//上次退出时的秒数
    public IntKey PlaySection = new IntKey("PlaySection");//当前使用的段id

    public IntKey DlcSpecialLevel1Open = new IntKey("DlcSpecialLevel1Open");//首次触发双关的标记
    public IntKey DlcSpecialLevel2Open = new IntKey("DlcSpecialLevel2Open");//首次触发双关的标记

    public StrKey PurchaseRecord = new StrKey("PurchaseRecord");//购买存档
    public StrKey Accounts = new StrKey("Accounts");//玩家账户
    public StrKey Language = new StrKey("Language");//游戏语言
    public StrKey CollectRecord = new StrKey("CollectRecord");//首次触发成就的标记

    /// <summary>
    /// Holds no state but the key name; each Load reads PlayerPrefs again and returns defaultVal
    /// when the key is absent.
    /// </summary>
    public struct IntKey
    {
        private string _keyName;
        public IntKey(string keyName)
        {
            _keyName = keyName;
        }

        public void Save(int value)
        {
            PlayerPrefs.SetInt(_keyName, value);
        }

        public int Load(int defaultVal = 0)
        {
            return PlayerPrefs.GetInt(_keyName, defaultVal);
        }
        public bool HasSavedValue()
        {
            return PlayerPrefs.HasKey(_keyName);
        }
    }

    public struct StrKey
    {
        private string _keyName;
        /// <summary>
        /// The cache lives in whichever struct value is called, so calls through the public field
        /// update that field, while a copy in a local variable caches on its own.
        /// </summary>
        private string _val;
        public StrKey(string keyName)
        {
            _keyName = keyName;
            _val = string.Empty;
        }

        public void Save(string value)
        {
            _val = value;
            PlayerPrefs.SetString(_keyName, value);
        }

        public string Load(string defaultVal = "")
        {
            // An empty cache counts as not loaded, so a missing key or a saved empty string is
            // read again on each call. Once the cache is non-empty, later PlayerPrefs changes and
            // defaultVal are ignored.
            if (_val == string.Empty)
            {
                _val = PlayerPrefs.GetString(_keyName, defaultVal);
            }
            return _val;
        }
        public bool HasSavedValue()
        {
            return PlayerPrefs.HasKey(_keyName);
        }
    }

    public static SaveLoadManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SaveLoadManager>();
                if (_instance == null)
                {
                    // When no component exists, a new GameObject is created, so this getter always
                    // returns an instance.
                    _instance = new GameObject("SaveLoadManager").AddComponent<SaveLoadManager>();
                }
            }
            return _instance;
        }
    }

    void Awake ()
    {
        //当_instance为空时
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);//销毁正在自己
            return;
        }
        _instance = this;
    }

    void Start()
    {
        // Only an instance that survived the duplicate check in Awake reaches this call and
        // persists across scenes.
        DontDestroyOnLoad(gameObject);//不要销毁我(上一个场景)
    }

    // Update is called once per frame
    void Update ()
    {
    
    }
}
