/*
 * Appends text lines to a UI Text through the static Log, using the single instance kept alive
 * across scenes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiLog : MonoBehaviour
{
    private static UiLog _instance;
    //日志文本框
    public Text txt;

    public static UiLog Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UiLog>();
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
        DontDestroyOnLoad(gameObject);//不要销毁我(上一个场景)
    }

    // Update is called once per frame
    void Update ()
    {
    
    }

    //写日志
    public static void Log (string s)
    {
        // Reads _instance directly, so an UiLog must have run Awake and have txt assigned first;
        // each call adds a newline before the message.
        _instance.txt.text = _instance.txt.text + "\n" + s;
    }
}
