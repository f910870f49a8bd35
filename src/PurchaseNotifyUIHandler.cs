/*
 * Shows the localized DLC hint notification only when this call makes the choice count 1 and the
 * DLC is not reported as purchased; any other call destroys the UI at once. InitData sets the
 * title text, font and fade timings, and ShowUI then decides whether to run the base show.
 */
using GameData;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseNotifyUIHandler : BaseNotifyUIHandler
{
    public string language;
    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        title.text = GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_DLC_HINT_ANDROID), language);
        Font font = null;
        // Only Thai and Russian get a special font; for other languages font stays null and the
        // title keeps its current font.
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

    public override void ShowUI()
    {
        NewGameManager.instance.DLCPurchased = PurchaseManager.Instatnce.FastQueryRes ? 1 : 0;
        // The prefix increment counts every call, so a second call sees 2 and destroys the UI even
        // if the DLC was not bought.
        if (++NewGameManager.instance.gameChooseCount == 1 && NewGameManager.instance.DLCPurchased != 1)
        {
            base.ShowUI();
        }
        else
        {
            DestroyUI();
        }
    }
}
