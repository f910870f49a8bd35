/*
 * Shows the fixed recover-timeout notice in the saved language, which defaults to the system
 * language. The passed config is ignored, and fade in, hold and fade out are fixed at 0.5, 0.5 and
 * 1 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecoverTimeoutNotifyUIHandler : BaseNotifyUIHandler
{
    public string language;

    // init data
    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        title.text = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_RECOVER_TIMEOUT), language);
        Font curLanguageFont = null;
        if (language == NewUIManager.UILANGUAGE.THAI)
        {
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        }
        else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
        {
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);
        }
        // Other languages keep the font already set on the title.
        if (curLanguageFont != null)
        {
            title.font = curLanguageFont;
        }
        fadeInTime = 0.5f;
        durationTime = 0.5f;
        fadeOutTime = 1f;
    }
}
