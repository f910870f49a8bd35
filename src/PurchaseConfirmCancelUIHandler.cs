/*
 * Yes/no dialog offering the DLC purchase. Confirm opens the purchase menu; cancel or Escape
 * closes the dialog and, outside scene 0, exits the game. While shown it disables ClickManager
 * input, which is re-enabled when the object is destroyed.
 */
using UnityEngine;
using GameData;

public class PurchaseConfirmCancelUIHandler : BaseConfirmCancelUIHandler
{
    public string language;

    protected override void AfterConfirmButtonClick()
    {
        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_PURCHASE_MENU);
        HideUI();
    }

    protected override void AfterCancelButtonClick()
    {
        // In scene 0 cancel only closes the dialog; in any other scene declining also ends the
        // game.
        if (NewGameManager.instance.curScene == 0)
        {
            HideUI();
        }
        else
        {
            HideUI();
            NewGameManager.instance.ExitGame();
        }
    }

    public override void InitData(NewUIManager.UIConfig data)
    {
        // The language comes from SaveLoadManager, given the system language name, and selects
        // which value of the UI_TEXT_PURCHASE_HINT row GameDataParser returns.
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        title.text = GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_PURCHASE_HINT), language);

        Font font = null;
        // Thai gets Tahoma and Russian gets Arial; any other language, or a null font entry, keeps
        // the prefab's font.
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
    }

    public override void ShowUI()
    {
        PollWhetherToShowUI();
    }

    private void OnDestroy()
    {
        ClickManager.Instance.EnableControl();
    }

    private void PollWhetherToShowUI()
    {
        // When the fast query reports the DLC as owned, the dialog removes itself instead of
        // showing.
        NewGameManager.instance.DLCPurchased = PurchaseManager.Instatnce.FastQueryRes
            ? 1
            : 0;

        if (NewGameManager.instance.DLCPurchased == 1)
        {
            DestroyUI();
        }
        else
        {
            canvas.enabled = true;
            ClickManager.Instance.DisableControl();
        }
    }

    private void Update()
    {
        // Escape is ignored while the canvas is hidden and while either end-subtitle screen
        // exists.
        if (Input.GetKeyDown(KeyCode.Escape) && canvas.enabled
            && !NewUIManager.instance.CheckUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE)
            && !NewUIManager.instance.CheckUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN))
        {
            // Takes NewGameManager's UI if there is one, else GameManager's, and resets the main
            // UI's interval to 0 before running the cancel path.
            TestScript mainUI = (NewGameManager.GetUI() ?? GameManager.instance.UIObj).transform.Find("mainUI").GetComponent<TestScript>();
            if (mainUI != null)
            {
                Debug.Log("Esc ConfirmCancelMenu");
                mainUI.interval = 0f;
            }

            AfterCancelButtonClick();
        }
    }
}
