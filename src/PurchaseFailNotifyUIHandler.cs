/*
 * Notification shown when a purchase fails. It localizes the UI_TEXT_PURCHASE_FAIL text, uses
 * Tahoma for Thai or Arial for Russian, and sets fixed timings.
 */
using UnityEngine;
using UnityEngine.UI;
using GameData;

public class PurchaseFailNotifyUIHandler : BaseNotifyUIHandler
{
    public string language;

    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        title.text = GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_PURCHASE_FAIL), language);

        Font font = null;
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

        // These assignments replace whatever fade and duration values the UIConfig from LoadUI
        // carried, since data is never read.
        fadeInTime = 0.5f;
        durationTime = 0.5f;
        fadeOutTime = 1f;
    }
}
