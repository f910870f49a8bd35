/*
 * A notification that shows a localized auto-recover-purchase message and picks a Thai or Russian
 * font where needed. On hiding, it unloads the purchase menu and purchase button UIs before
 * destroying itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoRecoverPurchaseNotifyUIHandler : BaseNotifyUIHandler
{
    public string language;

    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());

        title.text = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_AUTO_RECOVER_PURCHASE), language);

        Font font = null;

        // Only Thai and Russian swap fonts; for any other language font stays null and the title
        // keeps its prefab font.
        if (language == NewUIManager.UILANGUAGE.THAI)
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);

        if (font != null)
            title.font = font;

        // The passed UIConfig is not read; the fade timings are fixed at one second in, two
        // seconds held, one second out.
        fadeInTime = 1f;
        durationTime = 2f;
        fadeOutTime = 1f;
    }

    public override void OnHideUICompleted()
    {
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_PURCHASE_MENU);
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_PURCHASE_BUTTON);
        DestroyUI();
    }
}
