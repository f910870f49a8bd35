/*
 * Prepares the recover-failure notification for the base notify handler. It loads the saved
 * language, passing the system language name to the load call, looks up the matching text, picks a
 * font and sets the fade timings.
 */
using GameData;
using UnityEngine;
using UnityEngine.UI;

public class RecoverFailNotifyUIHandler : BaseNotifyUIHandler
{
    public string language;
    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        title.text = GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_RECOVER_FAIL), language);
        Font font = null;
        // Only Thai and Russian swap the title font; other languages keep the existing one.
        if (language == NewUIManager.UILANGUAGE.THAI)
        {
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        }
        else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
        {
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);
        }

        if (font != null)
        {
            title.font = font;
        }

        fadeInTime = 0.5f;
        durationTime = 0.5f;
        fadeOutTime = 1f;
    }
}
