/*
 * Runs ArabicFixer over a UI Text's contents whenever the saved language is Arabic. It does this
 * once on wake, and again in any later frame where the text no longer matches the last fixed
 * string.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

/// <summary>
/// 阿拉伯语设置
/// </summary>
public class ArabicText : MonoBehaviour
{
    public Text gui;
    public string content;
    public string language;

    void Awake()
    {
        gui = this.GetComponent<Text>();
        content = gui.text;
        
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());

        if (language ==  NewUIManager.UILANGUAGE.ARABIC && gui)
        {
            content = ArabicFixer.Fix(gui.text);
            gui.text = content;
        }
    }

    void LateUpdate()
    {
        //内容发生了改变
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());

        // Comparing against content, which holds the last fixed output, keeps text that is already
        // fixed from being fixed again every frame.
        if (language == NewUIManager.UILANGUAGE.ARABIC && gui && gui.text != content)
        {
            content = ArabicFixer.Fix(gui.text);
            gui.text = content;
        }
    }
}
