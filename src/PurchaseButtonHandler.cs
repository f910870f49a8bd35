/*
 * Drives the in-game purchase button, which stays hidden until ShowUI reads the fast purchase
 * query. If the DLC is owned the button removes itself; otherwise it shows itself and plays a
 * notice cutscene. A click plays a cutscene whose callback opens the purchase menu, going through
 * the loading screen and a second query when DLCPurchased is -1. Both poll methods write the query
 * result into NewGameManager.DLCPurchased as 1 or 0 before branching on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseButtonHandler : BaseUIHandler
{
    public Button purchaseButton;
    public Canvas canvas;
    public GameObject disappearEffect;

    protected override void InitUI()
    {
        purchaseButton = transform.Find("purchase/Button").GetComponent<Button>();
        purchaseButton.onClick.AddListener(OnPurchaseButtonClick);

        canvas = GetComponent<Canvas>();
        // Hidden until PollWhetherToShowUI finds the DLC not owned.
        canvas.enabled = false;

        disappearEffect = transform.Find("purchase/Button/DLC_Buy_Button_Disappear").gameObject;
    }

    /// <summary>
    /// The config LoadUI passes is not used.
    /// </summary>
    public override void InitData(NewUIManager.UIConfig data)
    {
    }

    public override void ShowUI()
    {
        PollWhetherToShowUI();
    }

    /// <summary>
    /// Hides by disabling the canvas rather than deactivating, so FindUI still finds this object
    /// and a later LoadUI re-runs ShowUI on it instead of cloning another button.
    /// </summary>
    public override void HideUI()
    {
        disappearEffect.SetActive(true);
        canvas.enabled = false;

        // generate mutiple button issue
        if (LevelSelectManager.Instance.SelectLvMode == (int)AppManager.SECTION.BASE)
        {
            LevelSelectManager.Instance.SwitchLvSelectMode();
        }
    }

    public override void DestroyUI()
    {
        Destroy(gameObject);
    }

    private void OnPurchaseButtonClick()
    {
        NewGameManager.PlayCutsceneAndGetResponse("PBPurchaseButtonClick", "Intro", AfterPurchaseButtonClick);
    }

    private void AfterPurchaseButtonClick()
    {
        // Set first so PollWhetherToShowUI stops replaying the notice cutscene on later shows.
        NewGameManager.instance.gamePurchaseClick = true;
        NewGameManager.StopCutscene("PurchaseButtonNotice");

        // -1 lies outside the 1/0 the poll methods write, so the state is re-queried behind the
        // loading screen.
        if (NewGameManager.instance.DLCPurchased == -1)
        {
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_LOADING);

            PollToShowWhatUI();
        }
        else
        {
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_PURCHASE_MENU);
        }
    }

    private void PollWhetherToShowUI()
    {
        NewGameManager.instance.DLCPurchased = PurchaseManager.Instatnce.FastQueryRes
            ? 1
            : 0;

        if (NewGameManager.instance.DLCPurchased != 1)
        {
            // Starts the localized price request the purchase menu needs before it will open.
            NewGameManager.instance.GetLocalizedPrice();

            canvas.enabled = true;
            if (!NewGameManager.instance.gamePurchaseClick)
            {
                NewGameManager.PlayCutscene("PurchaseButtonNotice", "Intro");
            }
        }
        else
        {
            DestroyUI();
        }
    }

    private void PollToShowWhatUI()
    {
        NewGameManager.instance.DLCPurchased = PurchaseManager.Instatnce.FastQueryRes
            ? 1
            : 0;

        // Both branches unload the loading screen and end on the purchase menu; an owned DLC also
        // gets the auto-recover notice loaded before it.
        if (NewGameManager.instance.DLCPurchased == 1)
        {
            NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_LOADING);
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_AUTO_RECOVER_PURCHASE_NOTIFY);
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_PURCHASE_MENU);
        }
        else
        {
            NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_LOADING);
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_PURCHASE_MENU);
        }
    }
}
