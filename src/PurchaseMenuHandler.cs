/*
 * Runs the DLC purchase menu, first filling its localized texts. It shows itself only once
 * LoginManager reports a login and NewGameManager holds a localized price. Otherwise it shows the
 * loading screen, starts login and a price request, and polls for both once a second for up to ten
 * seconds. While the canvas is shown, ClickManager input is disabled, and OnDestroy re-enables it,
 * which HideUI reaches by destroying the object. Callers can set HideUICallback to learn when the
 * menu closes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GameData;

public class PurchaseMenuHandler : BaseUIHandler
{
    public Text titleText;
    public Text bannerText;
    public Text priceText;
    public Text purchaseText;
    public Text recoverText;
    public Canvas canvas;
    public Button closeButton;
    public Button purchaseButton;
    public Button recoverButton;

    public string language;

    public System.Action HideUICallback;

    /// <summary>
    /// Number of one-second checks PurchaseUILoginTimer makes, so giving up takes about ten
    /// seconds.
    /// </summary>
    private const int LOGIN_TIME_BOUND = 10; // 10s

    /// <summary>
    /// These paths must match the prefab hierarchy; if a child is missing, Find returns null and
    /// the GetComponent call on it throws.
    /// </summary>
    protected override void InitUI()
    {
        titleText = transform.Find("Title").GetComponent<Text>();
        bannerText = transform.Find("Banner").GetComponent<Text>();
        priceText = transform.Find("Price").GetComponent<Text>();
        purchaseText = transform.Find("Purchase/Text").GetComponent<Text>();
        recoverText = transform.Find("Recover/Text").GetComponent<Text>();

        canvas = GetComponent<Canvas>();
        closeButton = transform.Find("Close").GetComponent<Button>();
        closeButton.onClick.AddListener(OnCloseButtonClick);
        purchaseButton = transform.Find("Purchase").GetComponent<Button>();
        purchaseButton.onClick.AddListener(OnPurchaseButtonClick);
        recoverButton = transform.Find("Recover").GetComponent<Button>();
        recoverButton.onClick.AddListener(OnRecoverButtonClick);
    }

    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        string titleTextNoSeperator = GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_SPRING_FESTIVAL_ANDROID), language);
        string titleTextSeperator = GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_CHINA_CHAPTER), language);

        bannerText.text = GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_DLC_BANNAR), language);
        recoverText.text = GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_RECOVER), language);

        // Only DLCPurchased == 1 shows the purchased label; 0 or -1 shows the purchase label.
        purchaseText.text = NewGameManager.instance.DLCPurchased == 1
            ? GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_PURCHASED), language)
            : GameDataParser.GetValue<string>(UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_PURCHASE), language);

        // The title stacks the UI_TEXT_SPRING_FESTIVAL_ANDROID text above the
        // UI_TEXT_CHINA_CHAPTER text on a second line.
        titleText.text = titleTextNoSeperator + "\n" + titleTextSeperator;
        // May still be empty here; PurchaseMenuOpenSucc writes the price again once it has
        // arrived.
        priceText.text = NewGameManager.instance.localizedPrice;

        Font font = null;
        if (language == NewUIManager.UILANGUAGE.THAI)
        {
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        }
        else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
        {
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);
        }
        // Thai and Russian swap all five texts to the chosen font; other languages keep the prefab
        // fonts.
        if (font != null)
        {
            titleText.font = font;
            priceText.font = font;

            bannerText.font = font;
            recoverText.font = font;
            purchaseText.font = font;
        }
    }

    public override void ShowUI()
    {
        // Needs both a login and a price; since the check is only != string.Empty, a null price
        // also counts as ready.
        if (LoginManager.Instance.HasLogin && NewGameManager.instance.localizedPrice != string.Empty)
        {
            canvas.enabled = true;
            ClickManager.Instance.DisableControl();
        }
        else
        {
            // loading
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_LOADING);
            // The timer runs on this object, so destroying the menu stops it.
            StartCoroutine(PurchaseUILoginTimer());

            LoginManager.Instance.Login();
            NewGameManager.instance.GetLocalizedPrice();
        }
    }

    IEnumerator PurchaseUILoginTimer()
    {
        // Checks after each one-second wait: if both are ready at the third check, the menu opens
        // after about 3 seconds, and ten failed checks fall through to PurchaseMenuOpenFail.
        for (int i = 0; i < LOGIN_TIME_BOUND; i++)
        {
            yield return new WaitForSeconds(1f);
            if (LoginManager.Instance.HasLogin && NewGameManager.instance.localizedPrice != string.Empty)
            {
                PurchaseMenuOpenSucc();
                // Waits one frame after the canvas is enabled before changing the CanvasScaler.
                yield return null;
                gameObject.GetComponent<CanvasScaler>().referencePixelsPerUnit = 100.1f; // 游戏运行后弹出界面有时候会有问题 强制刷新一次分辨率
                yield break;
            }
        }

        PurchaseMenuOpenFail();
    }

    private void PurchaseMenuOpenSucc()
    {
        // close loading 
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_LOADING);
        priceText.text = NewGameManager.instance.localizedPrice;
        canvas.enabled = true;
        ClickManager.Instance.DisableControl();
    }

    private void PurchaseMenuOpenFail()
    {
        // close loading
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_LOADING);
        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_RECOVER_TIMEOUT_NOTIFY);
        // UnLoadUI calls this handler's HideUI, which runs HideUICallback and destroys the menu;
        // Destroy takes effect at the end of the frame, so the scene check below still runs.
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_PURCHASE_MENU);
        if (NewGameManager.instance.curScene != 0)
        {
            NewGameManager.instance.ExitGame();
        }
    }

    public override void HideUI()
    {
        // The callback runs before Destroy, so the menu object still exists while it runs; the
        // next LoadUI then clones a fresh menu.
        if(HideUICallback != null)
        {
            HideUICallback();
        }
        DestroyUI();
    }

    public override void DestroyUI()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        ClickManager.Instance.EnableControl();
    }

    private void OnCloseButtonClick()
    {
        NewGameManager.PlayCutsceneAndGetResponse("PUICloseButtonClick", "Intro", AfterCloseButtonClick);
    }

    private void AfterCloseButtonClick()
    {
        // In scene 0 closing just hides the menu; in any other scene it exits the game without
        // hiding first.
        if (NewGameManager.instance.curScene == 0)
        {
            HideUI();
        }
        else
        {
            NewGameManager.instance.ExitGame();
        }
    }

    private void OnPurchaseButtonClick()
    {
        NewGameManager.PlayCutsceneAndGetResponse("PUIPurchaseButtonClick", "Intro", AfterPurchaseButtonClick);
    }

    private void AfterPurchaseButtonClick()
    {
        // When not logged in, the click only starts login, and the player must press purchase
        // again afterwards.
        if (!LoginManager.Instance.HasLogin)
        {
            LoginManager.Instance.Login();
        }
        else
        {
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_LOADING);
            // PurchaseDLC runs on this menu's coroutine runner, so it stops if the menu is
            // destroyed before it finishes.
            StartCoroutine(NewGameManager.instance.PurchaseDLC());
        }
    }

    private void AfterPurchaseLoginCallback()
    {
        Debug.LogError("AfterPurchaseLoginCallback: who call this function?!");
    }

    private void OnRecoverButtonClick()
    {
        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_LOADING);
        StartCoroutine(PollToShowWhatNotify());
    }

    private IEnumerator PollToShowWhatNotify()
    {
        ARManager.Instance._superPurchaseNoPause = true; // bugfix:解谜时购买dlc 返回扫描界面

        // Waits for the full query to finish, then reads DLCPurchased: -1 shows the timeout
        // notice, 0 the failure notice and 1 the success notice, while any other value shows
        // nothing.
        yield return StartCoroutine(PurchaseManager.Instatnce.FullQuery(NewGameManager.instance.OnRecoverDLC));

        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_LOADING);

        switch (NewGameManager.instance.DLCPurchased)
        {
            case -1:
                NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_RECOVER_TIMEOUT_NOTIFY);
                break;
            case 0:
                NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_RECOVER_FAIL_NOTIFY);
                break;
            case 1:
                NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_RECOVER_SUCCESS_NOTIFY);
                break;
        }
    }

    private void Update()
    {
        // Escape is ignored while the loading screen exists. Unlike the close button, it skips the
        // cutscene and hides the menu without exiting the game in any scene.
        if (Input.GetKeyDown(KeyCode.Escape) && canvas.enabled 
            && !NewUIManager.instance.FindUI(NewUIManager.UITYPE.UI_LOADING))
        {
            TestScript mainUI = (NewGameManager.GetUI() ?? GameManager.instance.UIObj).transform.Find("mainUI").GetComponent<TestScript>();
            if (mainUI != null)
            {
                Debug.Log("Esc PurchaseMenu");
                mainUI.interval = 0f;
            }

            HideUI();
        }
    }
}
