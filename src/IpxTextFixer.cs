using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置适应IPX带来UI不正常的脚本
/// 利用原生函数进行部分强制设置
/// </summary>
public class IpxTextFixer : MonoBehaviour {
    public bool isIpx = false;
    public bool isFixing = false;
    public Text ipxText;
    public int ipxFontSize;

    private int _fontSize;

    // Use this for initialization
    void Awake () {
        ipxText = GetComponent<Text>();
        // The original size is cached so OnValidate can restore it when isFixing is turned off.
        _fontSize = ipxText.fontSize;
    }

    void Start () {
        isIpx = NativeFunctions.IsIphoneX();
        // Swaps only when isFixing is off; while it is on, OnValidate controls the size.
        if (isIpx && !isFixing)
        {
            ipxText.fontSize = ipxFontSize;
        }
    }

    void Update()
    {

    }
    
    void OnValidate()
    {
        if (isFixing)
        {
            if (ipxText)
            {
                ipxText.fontSize = ipxFontSize;
            }
            else
            {
                // With no Text cached yet, the current size becomes both the iPhone X size and the
                // restore size.
                ipxText = GetComponent<Text>();
                ipxFontSize = ipxText.fontSize;
                _fontSize = ipxText.fontSize;
            }
        }
        // In edit mode Awake has not run and no size is cached: the size is left as it is.
        else if (ipxText && _fontSize > 0)
        {
            ipxText.fontSize = _fontSize;
        }
    }
}
