/*
 * Shows the recover-success notification with localized text and a Thai or Russian font where
 * needed. Once it has hidden, it re-enables click control, unloads the purchase menu and button,
 * and destroys itself.
 */
using GameData;
using UnityEngine;
using UnityEngine.UI;

public class RecoverSuccessNotifyUIHandler : BaseNotifyUIHandler
{
    public string language;
    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        title.text = GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_RECOVER_SUCCESS), language);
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

        fadeInTime = 0.5f;
        durationTime = 0.5f;
        fadeOutTime = 1f;
    }

    /// <summary>
    /// Runs after hiding finishes. Input is re-enabled and both purchase UIs are unloaded before
    /// DestroyUI, which comes last so that this handler tears itself down only after the other
    /// menus are gone.
    /// </summary>
    public override void OnHideUICompleted()
    {
        ClickManager.Instance.EnableControl();
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_PURCHASE_MENU);
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_PURCHASE_BUTTON);
        DestroyUI();
    }
}
