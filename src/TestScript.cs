/*
 * Drives an in-game pause/menu overlay: a main canvas with a slide-out list, and separate canvases
 * for reset and back confirmation, settings, screenshot and sharing, help, donation and a mode
 * switch. Almost every button handler plays a short named cutscene section and hands over an After
 * callback, which does the real canvas swap, so state changes happen only when that response
 * arrives. Opening a dialog hides the main canvas and the trigger button, unloads the collect
 * button and disables global click control; closing it reverses each of those steps. Both
 * GameManager and NewGameManager are consulted throughout: an active GameManager selects
 * level-based behaviour, otherwise the scene-based NewGameManager is used. Update also runs a
 * help-reminder timer and an Escape handler that closes the topmost dialog or, on the bare main
 * canvas, needs a second press within four seconds to quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using System;
using UnityEngine.XR;
using ArabicSupport;
using LitJson;

/// <summary>
/// Attached to the object that also carries the main Canvas, an Animator, a UIFocus component and
/// an AudioSource, all fetched with GetComponent.
/// </summary>
public class TestScript : MonoBehaviour
{
    //----------暂停菜单自定义清除
	public Canvas resetCanvas;
	/// <summary>
	/// Buttons of the reset dialog; they are re-enabled when the dialog opens and their visuals are
	/// restored by recoverButton when it closes.
	/// </summary>
	public Button resetYes;
	public Button resetNO;
    public Text resetText;
    /// <summary>
    /// Pressed-state highlights for the reset dialog's Yes and No, shown when a choice is made and
    /// hidden again in Start and afterResetNo.
    /// </summary>
    public Image ImageActYes;
    public Image ImageActNo;

    /// <summary>
    /// Back-confirmation dialog; its canvas is toggled through its GameObject's active state rather
    /// than Canvas.enabled, which is why Escape checks activeInHierarchy for it.
    /// </summary>
    public Canvas backCanvas;
    public Button backYes;
	public Button backNO;
    public Text backText;
    /// <summary>
    /// Pressed-state highlights for the back dialog's Yes and No, cleared in Start and in
    /// afterBackNo.
    /// </summary>
    public Image coverYes;
    public Image coverNO;
    //----------暂停菜单自定义清除

    public Canvas mainCanvas;
    /// <summary>
    /// Depth-of-field effect on the main camera, turned on while the reset or back dialog is open
    /// and off again afterwards; every use checks for null because the camera may not carry it.
    /// </summary>
    private DofNoDepth dof;
    public Button testBtn;
    /// <summary>
    /// Looked up by name in Start rather than taken from the inspector, and its canvas is hidden
    /// there.
    /// </summary>
    public GameObject ItemCollectObject;

    /// <summary>
    /// Two overlapping sound buttons; only one image is enabled at a time, showing the current
    /// background music state.
    /// </summary>
    public Button voiceOpenBtn;
    public Button voiceCloseBtn;

    /// <summary>
    /// Main trigger button; hidden whenever a dialog covers the menu, and its two fill effect
    /// children are switched off each time it is shown again.
    /// </summary>
    public GameObject triggerBtn;
    public GameObject listBtn;

    /// <summary>
    /// Seconds spent on the current level or scene while it is ahead of the recorded one; past 15
    /// the help red spot appears.
    /// </summary>
    public float timer;
    /// <summary>
    /// Seconds left in the double-press Escape window; Update counts it down to zero or just below,
    /// and dialog closes through Escape reset it to 0.
    /// </summary>
    public float interval;

    /// <summary>
    /// Set once the help red spot has been shown or help has been opened, so the reminder is
    /// triggered at most once while it stays true.
    /// </summary>
    public bool helpActivate = false;

    /// <summary>
    /// Played through this object's AudioSource for the photo sound when GameManager is inactive.
    /// </summary>
    public AudioClip pictureSE;

    private bool bgmSwitch;
    public Text modeText;

    public Text helpText;

    public Canvas settingCanvas;
    public Canvas pictureCanvas;
    public Canvas helpCanvas;
    public Canvas donateCanvas;
    public Canvas modeCanvas;

    /// <summary>
    /// Hides the pressed highlights, syncs the sound buttons with GameManager's bgm flag, caches
    /// the main canvas and camera effect, localizes the dialog texts and subscribes DestroyUI to
    /// the holo mode switch event.
    /// </summary>
    void Start()
    {
        coverYes.enabled = false;
        coverNO.enabled = false;

        ImageActYes.enabled = false;
        ImageActNo.enabled = false;

        bgmSwitch = GameManager.instance.bgmOn;
        Debug.Log(bgmSwitch + "bgm");
        if (bgmSwitch == false)
        {
            voiceOpenBtn.image.enabled = false;
            voiceCloseBtn.image.enabled = true;
        }
        else
        {
            voiceOpenBtn.image.enabled = true;
            voiceCloseBtn.image.enabled = false;
        }
        // Overwrites any inspector value with the Canvas on this object.
        mainCanvas = GetComponent<Canvas>();
        dof = Camera.main.gameObject.GetComponent<DofNoDepth>();


        // Fails with an exception if no object named ItemCollectUI exists when Start runs.
        ItemCollectObject = GameObject.Find("ItemCollectUI");
        ItemCollectObject.GetComponent<Canvas>().enabled = false;

        //------------语言修改
        GameManager.instance.ChangeFont(resetText);
        // Fonts are switched before the texts are assigned so the glyphs of the current language
        // are available.
        GameManager.instance.ChangeFont(backText);
        GameManager.instance.ChangeFont(modeText);

        // Each text goes through SetUIText for the localized string and then ProcessString before
        // display.
        resetText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.RESET_TEXT));
        backText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.WAKEUP_TEXT));
        modeText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SWITCH_MR_MODE_TEXT));
        //------------语言修改
        HoloModeSwitch.Instance.OpenHoloKitModeAction += DestroyUI;

        // With no active GameManager and NewGameManager on scene 0, the trigger and list buttons
        // stay hidden.
        if (GameManager.instance.gameObject.activeInHierarchy == false && NewGameManager.instance.curScene == 0){
            triggerBtn.SetActive(false);
            listBtn.SetActive(false);
        }

        // Without the manager feature, the settings button takes the user-center button's anchored
        // position and the user-center button is hidden, so no gap is left in the list.
        bool checkHasManager = BrivoRix.Unity3d.SdkU3d.hasFeature("FEATURE_HAS_MANAGER");
        if(checkHasManager == false){
            transform.Find("ListLayer/settingBtn").GetComponent<RectTransform>().anchoredPosition = transform.Find("ListLayer/usrCenterBtn").GetComponent<RectTransform>().anchoredPosition;
            transform.Find("ListLayer/usrCenterBtn").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs every frame: the help-reminder timer, the mode canvas key poll, the Level1 notice text
    /// refresh, Escape handling, and the countdown of the double-press window, in that order.
    /// </summary>
    void Update()
    {
        //------------语言修改
        string language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        //------------语言修改
        if (GameManager.instance.gameObject.activeInHierarchy == true)
        {
            // Level-based path: the reminder only runs while the current level is ahead of the
            // recorded one, and only for levels 1 to 3.
            if (GameManager.instance.recLevel < GameManager.instance.curLevel)
            {
                switch (GameManager.instance.curLevel)
                {
                    case 1:
                    case 2:
                    case 3:
                        timer += Time.deltaTime;
                        // Example: on level 2 with recLevel 1, the red spot appears on the first
                        // frame after timer passes 15 seconds, and helpActivate prevents repeating
                        // it.
                        if (timer > 15)
                        {
                            if (!helpActivate)
                            {
                                Debug.Log("FUCK PLAY CUTSCENE");
                                helpActivate = true;
                                transform.Find("HelpBtn/Image/RedSpot").gameObject.SetActive(true);
                            }

                            // On level 1 the notice UI is also shown once the timer passes 15
                            // seconds, found by name and cached in level1Obj.
                            if (GameManager.instance.curLevel == 1)
                            {
                                if (level1Obj == null)
                                {
                                    level1Obj = GameObject.Find("Level1NoticeUI");
                                }
                                if (level1Obj != null && level1Obj.GetComponent<Canvas>().enabled == false)
                                {
                                    level1Obj.GetComponent<Canvas>().enabled = true;
                                    level1Obj.transform.Find("showText").gameObject.SetActive(true);
                                    //------------语言修改
                                    
                                    GameData.UI_Language_Data.Meta item_64_Data = GameData.UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_LEVEL1_HELP);
                                    // The notice text is taken from the UI language table in the
                                    // language loaded at the start of this frame.
                                    level1Obj.transform.Find("showText").GetComponent<Text>().text =
                                    GameData.GameDataParser.GetValue<string>(item_64_Data, language);
                                    //------------语言修改
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        else if (NewGameManager.instance.recScene <= NewGameManager.instance.curScene)
        {
            switch (NewGameManager.instance.curScene)
            {
                case 1:
                case 2:
                    timer += Time.deltaTime;
                    if (timer > 15)
                    {
                        if (!helpActivate)
                        {
                            Debug.Log("FUCK PLAY CUTSCENE");
                            helpActivate = true;
                            transform.Find("HelpBtn/Image/RedSpot").gameObject.SetActive(true);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        // While the mode canvas is open, logic button A from HoloLogicBtnManager starts the holo
        // mode, which also raises the event DestroyUI is subscribed to.
        if (modeCanvas.enabled == true){
            if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA))
            {
                Debug.Log("FUCK Ready to OpenHoloKitMode");
                HoloModeSwitch.Instance.OpenHoloKitMode();
            }
        }

        // The Level1 notice is looked up again each frame until found, and while its canvas is
        // enabled its text is rewritten every frame so a language change shows at once.
        if (level1Obj == null)
        {
            level1Obj = GameObject.Find("Level1NoticeUI");
        }
        if (level1Obj != null && level1Obj.GetComponent<Canvas>().enabled == true)
        {
            //------------语言修改
            GameData.UI_Language_Data.Meta item_64_Data = GameData.UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_LEVEL1_HELP);
            level1Obj.transform.Find("showText").GetComponent<Text>().text =
            GameData.GameDataParser.GetValue<string>(item_64_Data, language);
            //------------语言修改
        }
        // Escape closes dialogs in a fixed priority: help, back, reset, picture, settings, then
        // the list layer; each close sets interval to 0 so the next Escape on the bare menu starts
        // over with the toast.
        if (Input.GetKeyDown(KeyCode.Escape)){
            if (helpCanvas.enabled == true)
            {
                Debug.Log("Esc HelpMenu");
                interval = 0;
                AfterHelpClosePress();
            }
            else if (backCanvas.gameObject.activeInHierarchy == true)
            {
                Debug.Log("Esc BackMenu");
                interval = 0;
                afterBackNo();
            }
            else if (resetCanvas.gameObject.activeInHierarchy == true)
            {
                Debug.Log("Esc ResetMenu");
                interval = 0;
                afterResetNo();
            }
            else if (pictureCanvas.enabled == true){
                Debug.Log("Esc PictureMenu");
                interval = 0;
                AfterPictureClosePress();
            }
            else if (settingCanvas.enabled == true)
            {
                Debug.Log("Esc SettingMenu");
                interval = 0;
                SettingCancelBtnClickCallback();
            }
            else if (mainCanvas.enabled == true){
                if (mainCanvas.transform.Find("ListCancelLayer").gameObject.activeInHierarchy == true){
                    AfterListCancelPress();
                }
                else{
                    // First Escape on the bare main menu opens a four-second window and shows a
                    // toast; a second press while interval is still positive quits. Example: press
                    // at t=0 sets interval 4, press again at t=2.5 finds 1.5 and exits.
                    if (interval <= 0f){
                        interval = 4f;

                        GameData.UI_Language_Data.Meta item_61_Data = GameData.UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_EXIT_REMIND_ANDROID);
                        string showtext = GameData.GameDataParser.GetValue<string>(item_61_Data, language);
                        Debug.Log(showtext);
                        NativeFunctions.ShowToast(showtext, 4.0f);
                    }else{
                        Debug.Log("Application Quit");
                        // With the exit-view feature the SDK shows its own exit view instead of
                        // quitting directly.
                        bool checkExitView = BrivoRix.Unity3d.SdkU3d.hasFeature("FEATURE_EXIT_VIEW");

                        if(checkExitView == true){
                            BrivoRix.Unity3d.SdkU3d.ntOpenExitView();
                        }
                        else{
                            BrivoRix.Unity3d.SdkU3d.exit();
                            Application.Quit();
                        }
                    }
                }
                
            }
        }

        // Counted down after the Escape check so a press in the same frame as the window opens
        // still sees the full 4 seconds next frame.
        if (interval > 0f){
            interval -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Cached Level1 notice UI, filled lazily by name from Update.
    /// </summary>
    public GameObject level1Obj;

    /// <summary>
    /// Shows the item collect canvas with a fixed item name and placeholder description.
    /// </summary>
    public void collectBtnClick() {
		ItemCollectObject.GetComponent<Canvas>().enabled = true;
		ItemCollectObject.GetComponent<ItemUIManager>().initItemUI("玩偶熊", "The function is under construction. Coming Soon...");
    }

    /// <summary>
    /// Disables UI focus while the click cutscene plays; AfterBackPress re-enables it and opens the
    /// back dialog.
    /// </summary>
    public void BackPress() {
        GetComponent<UIFocus>().IsFocus = false;

        Slate.CutsceneController backPressCS = new Slate.CutsceneController();
        backPressCS.instance("BackClick");
        backPressCS.PlaySectionAndGetResponse("Intro", AfterBackPress);
    }

    /// <summary>
    /// Closes the list, refreshes the dialog text in the current language, hides the main menu and
    /// trigger, unloads the collect button, shows the back canvas, blocks other clicks and turns on
    /// depth of field.
    /// </summary>
    void AfterBackPress() {
        GetComponent<UIFocus>().IsFocus = true;
        mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);

        GameManager.instance.ChangeFont(backText);
        backText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.WAKEUP_TEXT));

        triggerBtn.SetActive(false);
        mainCanvas.enabled = false;

        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);

        // Plays the menu hide state from its start (normalized time 0) on the default layer.
        GetComponent<Animator>().Play("MenuDispear", -1, 0);
        backCanvas.gameObject.SetActive(true);
        ClickManager.Instance.DisableControl();

        backYes.enabled = true;
        backNO.enabled = true;

        if (dof != null)
        {
            dof.enabled = true;
        }
    }

    /// <summary>
    /// Plays the iPhone X variant of the menu animation when that device is detected, then shows
    /// the list cancel layer, which marks the list as open for Escape handling.
    /// </summary>
    public void ListPress() {
        if (NativeFunctions.IsIphoneX() == true){
            GetComponent<Animator>().Play("MenuAppear_ipx", -1, 0);
        }
        else{
            GetComponent<Animator>().Play("MenuAppear", -1, 0);
        }
        
        mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(true);
    }


    /// <summary>
    /// Plays the close-click cutscene; AfterListCancelPress hides the list afterwards.
    /// </summary>
    public void ListCancelPress() {
        GetComponent<UIFocus>().IsFocus = false;

        Slate.CutsceneController listCancelCS = new Slate.CutsceneController();
        listCancelCS.instance("ListCloseClick");
        listCancelCS.PlaySectionAndGetResponse("Intro", AfterListCancelPress);
    }

    /// <summary>
    /// Also called directly from Escape, without the cutscene, when the list cancel layer is
    /// active.
    /// </summary>
    public void AfterListCancelPress() {
        if (NativeFunctions.IsIphoneX() == true)
        {
            GetComponent<Animator>().Play("MenuDispear_ipx", -1, 0);
        }
        else
        {
            GetComponent<Animator>().Play("MenuDispear", -1, 0);
        }
        

        

        GetComponent<UIFocus>().IsFocus = true;
        mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);
    }


    //-------------重置---------------
    public void ResetPress(){
        // Same pattern as BackPress: focus off, cutscene, then AfterResetPress opens the reset
        // dialog.
        GetComponent<UIFocus>().IsFocus = false;

        Slate.CutsceneController resetPressCS = new Slate.CutsceneController();
        resetPressCS.instance("ResetClick");
        resetPressCS.PlaySectionAndGetResponse("Intro", AfterResetPress);
    }

    /// <summary>
    /// Mirrors AfterBackPress but for the reset dialog and its text.
    /// </summary>
    void AfterResetPress(){
        GetComponent<UIFocus>().IsFocus = true;
        mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);

        GameManager.instance.ChangeFont(resetText);
        resetText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.RESET_TEXT));

        triggerBtn.SetActive(false);
        mainCanvas.enabled = false;

        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);

        GetComponent<Animator>().Play("MenuDispear", -1, 0);//菜单消失
        resetCanvas.gameObject.SetActive(true);
        ClickManager.Instance.DisableControl();//控制按钮不可点击
		
        resetYes.enabled = true;
        resetNO.enabled = true;

        if (dof != null)
        {
            dof.enabled = true;
        }
    }

	/// <summary>
	/// Shows the Yes highlight and plays the Intro section of the shared Yes/No cutscene;
	/// afterResetYes runs once it responds.
	/// </summary>
	public void ResetYes()
	{
        Debug.Log("ResetYes");
        ImageActYes.enabled = true;
        Debug.Log(ImageActYes.enabled);
        Slate.CutsceneController yesCS = new Slate.CutsceneController();
        yesCS.instance("YesCutScene");
        yesCS.PlaySectionAndGetResponse("Intro", afterResetYes);
    }

    /// <summary>
    /// Restores a dialog button's image to scale 1 and a full, opaque tint after its press
    /// animation.
    /// </summary>
    void recoverButton(Button btn) {
        btn.image.transform.localScale = new Vector3(1, 1, 1);
        btn.image.color = new Color(255, 255, 255, 255);
        Debug.Log(btn.image);
        Debug.Log(btn.image.color);
    }

    /// <summary>
    /// Closes the dialog first through afterResetNo, then resets the level through GameManager if
    /// active or the game through NewGameManager otherwise.
    /// </summary>
    void afterResetYes() {
        afterResetNo();
        if (GameManager.instance.gameObject.activeInHierarchy == true)
            GameManager.instance.onResetLevel();
        else
            NewGameManager.instance.ResetGame();
    }

	/// <summary>
	/// Uses the same cutscene object name as ResetYes but its Section1, so Yes and No play
	/// different sections of one cutscene.
	/// </summary>
	public void ResetNo()
	{
        ImageActNo.enabled = true;
        Slate.CutsceneController yesCS = new Slate.CutsceneController();
        yesCS.instance("YesCutScene");
        yesCS.PlaySectionAndGetResponse("Section1", afterResetNo);
    }

    /// <summary>
    /// Shared close path for the reset dialog, used by No, Yes and Escape: restores the trigger
    /// without its fill effects, the main canvas, the collect button (only when NewGameManager is
    /// active), click control, button visuals and turns depth of field off.
    /// </summary>
    void afterResetNo() {
        triggerBtn.SetActive(true);
        triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
        triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);

        mainCanvas.enabled = true;
        if (NewGameManager.instance.gameObject.activeInHierarchy)
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        resetCanvas.gameObject.SetActive(false);
        ClickManager.Instance.EnableControl();//控制按钮可点击

        recoverButton(resetYes);
        recoverButton(resetNO);
        ImageActYes.enabled = false;
        ImageActNo.enabled = false;
        coverNO.enabled = false;
        coverYes.enabled = false;

        if (dof != null)
        {
            dof.enabled = false;
        }
    }

    //-------------返回---------------
    public void BackYes()
    {
        // Shows the Yes highlight, then plays the Intro section of the back confirmation cutscene
        // before afterBackYes.
        Debug.Log("confirm Back");
        coverYes.enabled = true;

        Slate.CutsceneController backYesCS = new Slate.CutsceneController();
        backYesCS.instance("backConfirmCS");
        backYesCS.PlaySectionAndGetResponse("Intro", afterBackYes);
    }

    /// <summary>
    /// Closes the back dialog, then returns to level choice through GameManager if active,
    /// otherwise exits through NewGameManager.
    /// </summary>
    void afterBackYes() {
        afterBackNo();
        if (GameManager.instance.gameObject.activeInHierarchy == true)
            GameManager.instance.onBackToChooseLevel();
        else
            NewGameManager.instance.ExitGame();
    }

    /// <summary>
    /// Plays Section1 of the same back confirmation cutscene, then closes the dialog.
    /// </summary>
    public void BackNo()
    {
        coverNO.enabled = true;

        Slate.CutsceneController backNOCS = new Slate.CutsceneController();
        backNOCS.instance("backConfirmCS");
        backNOCS.PlaySectionAndGetResponse("Section1", afterBackNo);
    }

    /// <summary>
    /// Same close steps as afterResetNo for the back dialog; also the Escape path for it.
    /// </summary>
    void afterBackNo() {
        triggerBtn.SetActive(true);
        triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
        triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);

        mainCanvas.enabled = true;
        if (NewGameManager.instance.gameObject.activeInHierarchy)
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        backCanvas.gameObject.SetActive(false);
        ClickManager.Instance.EnableControl();//控制按钮可点击

        recoverButton(backYes);
        recoverButton(backNO);
        coverNO.enabled = false;
        coverYes.enabled = false;

        if (dof != null)
        {
            dof.enabled = false;
        }
    }

    //----------------------声音开关控制--------------------

    public void voiceOpenBtnClick() {
        // The open button switches music off, so its image is swapped for the close button's.
        GameManager.instance.SetBgmOff();
        voiceCloseBtn.image.enabled = true;
        voiceOpenBtn.image.enabled = false;
    }

    public void voiceCloseBtnClick()
    {
        // The close button switches music back on and swaps the images back.
        GameManager.instance.SetBgmOn();
        voiceOpenBtn.image.enabled = true;
        voiceCloseBtn.image.enabled = false;
    }

    //---------------更多功能---------------------------

    public void onUsrBtnClick(){
        // After the cutscene, AfterUsrBtnClick hides the menu and opens the SDK user center.
        GetComponent<UIFocus>().IsFocus = false;
        Slate.CutsceneController usrButtonClickCS = new Slate.CutsceneController();
        usrButtonClickCS.instance("UsrCenterClick");
        usrButtonClickCS.PlaySectionAndGetResponse("Intro", AfterUsrBtnClick);
    }

    void AfterUsrBtnClick(){
        GetComponent<Animator>().Play("MenuDispear", -1, 0);
        GetComponent<UIFocus>().IsFocus = true;
        mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);
        // Pause handling in ARManager is turned off before the user center opens.
        ARManager.Instance._enablePause = false;

        UnisdkManager.Instance.ntOpenManager();
        // The red spot update runs one second later through NewGameManager's delayed invoke.
        NewGameManager.instance.InvokeActionDelay(LoginManager.Instance.UpdateRedSpot, 1f);
    }

    /// <summary>
    /// Opens the collect menu immediately, with no cutscene, passing a UIConfig whose src is 0.
    /// </summary>
    public void onCollectBtnClick(){
        GetComponent<Animator>().Play("MenuDispear", -1, 0);

        mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);

        triggerBtn.SetActive(false);
        mainCanvas.enabled = false;

        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);

        NewUIManager.UIConfig uiconfig = new NewUIManager.UIConfig();
        uiconfig.src = 0;
        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_MENU, uiconfig);
    }

    //设置菜单
    public void onSettingBtnClick(){
        // After the cutscene, AfterSettingPress opens the settings canvas.
        GetComponent<UIFocus>().IsFocus = false;

        Slate.CutsceneController settingPressCS = new Slate.CutsceneController();
        settingPressCS.instance("SettingClick");
        settingPressCS.PlaySectionAndGetResponse("Intro", AfterSettingPress);
    }

    /// <summary>
    /// Reads the current volume and language into the working states, keeps the volume for cancel,
    /// then swaps canvases and draws the indicators.
    /// </summary>
    void AfterSettingPress() {
        GetComponent<UIFocus>().IsFocus = true;
        mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);

        // Maps volume 0 to 1 onto levels 0 to 3 by truncation: 1.0 gives 100/33 = 3, 0.5 gives
        // 50/33 = 1, 0 gives 0.
        musicState = (int)(GameManager.instance.GetBgmVolume() * 100 / 33);//确定当前音量，在0-3
        // Kept so cancel can restore the volume, because the arrow buttons apply volume live.
        tmpMusicState = musicState;
        // Index of the current language in GameManager's list; the arrows move through this index.
        languageState = GameManager.instance.languageList.IndexOf(GameManager.instance.language);//确定当前语言

        settingCanvas.enabled = true;
        mainCanvas.enabled = false;

        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);

        GetComponent<Animator>().Play("MenuDispear", -1, 0);
        triggerBtn.SetActive(false);

        ShowNote();
        ShowLanguage();

        ClickManager.Instance.DisableControl();
    }

    /// <summary>
    /// Lowers the volume one level after the left-arrow cutscene.
    /// </summary>
    public void onVoiceDownBtnClick(){
        Slate.CutsceneController voiceLeftClickCS = new Slate.CutsceneController();
        voiceLeftClickCS.instance("MusicLeftClick");
        voiceLeftClickCS.PlaySectionAndGetResponse("Intro", AfterVoiceDownPress);
    }

    /// <summary>
    /// Clamps at 0 and applies at once: level n becomes volume n × 0.33, so level 3 plays at 0.99.
    /// </summary>
    void AfterVoiceDownPress(){
        musicState--;
        musicState = musicState < 0 ? 0 : musicState;
        GameManager.instance.SetBgmVolume(musicState * 0.33f);
        ShowNote();
    }

    public void onVoiceUpBtnClick(){
        Slate.CutsceneController voiceRightClickCS = new Slate.CutsceneController();
        voiceRightClickCS.instance("MusicRightClick");
        voiceRightClickCS.PlaySectionAndGetResponse("Intro", AfterVoiceUpPress);
    }

    /// <summary>
    /// Clamps at level 3 and applies the volume at once.
    /// </summary>
    void AfterVoiceUpPress(){
        musicState++;
        musicState = musicState > 3 ? 3 : musicState;
        GameManager.instance.SetBgmVolume(musicState * 0.33f);
        ShowNote();
    }

    /// <summary>
    /// Lights the first musicState of the line's three children; level 2 lights children 0 and 1
    /// and leaves child 2 off.
    /// </summary>
    void ShowNote(){
        Transform line = settingCanvas.gameObject.transform.Find("MusicSetting/Line");
        for (int iter = 0; iter < 3; iter++){
            line.GetChild(iter).GetComponent<Image>().enabled = iter < musicState ? true : false;
        }
    }

    public void onLanguageLeftBtnClick(){
        Slate.CutsceneController languageLeftClickCS = new Slate.CutsceneController();
        languageLeftClickCS.instance("LanguageLeftClick");
        languageLeftClickCS.PlaySectionAndGetResponse("Intro", AfterLanguageLeftPress);
    }

    /// <summary>
    /// Steps back one language with wrap-around over 13 entries: adding 12 before the modulo keeps
    /// the result non-negative, so 0 becomes 12.
    /// </summary>
    void AfterLanguageLeftPress(){
        languageState = (languageState + 12) % 13;
        ShowLanguage();
    }

    public void onLanguageRightBtnClick(){
        Slate.CutsceneController languageRightClickCS = new Slate.CutsceneController();
        languageRightClickCS.instance("LanguageRightClick");
        languageRightClickCS.PlaySectionAndGetResponse("Intro", AfterLanguageRightPress);
    }

    /// <summary>
    /// Steps forward one language with wrap-around: 12 becomes 0.
    /// </summary>
    void AfterLanguageRightPress(){
        languageState = (languageState + 1) % 13;
        ShowLanguage();
    }

    /// <summary>
    /// Previews the selected language in its own font; nothing is applied to the game until
    /// confirm.
    /// </summary>
    void ShowLanguage(){
        Transform line = settingCanvas.gameObject.transform.Find("LanguageSetting/Text");

        // Thai and Russian have their own fonts; all other languages use the normal font.
        if (GameManager.instance.languageList[languageState] == "Thai")
        {
            line.GetComponent<Text>().font = GameManager.instance.thaiFont;
        }
        else if (GameManager.instance.languageList[languageState] == "Russian")
        {
            line.GetComponent<Text>().font = GameManager.instance.russianFont;
        }
        else
        {
            line.GetComponent<Text>().font = GameManager.instance.normFont;
            
        }
        line.GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.LANGUAGE_TEXT, GameManager.instance.languageList[languageState]));
        // Arabic text is additionally passed through ArabicFixer after ProcessString so its
        // letters are joined and ordered for display.
        if (GameManager.instance.languageList[languageState] == "Arabic"){
            line.GetComponent<Text>().text = ArabicFixer.Fix(line.GetComponent<Text>().text);

        }
    }

    /// <summary>
    /// Both confirm and cancel use the SettingCS cutscene: Intro for confirm, Section1 for cancel.
    /// </summary>
    public void onSettingConfirmBtnClick(){
        Slate.CutsceneController takeConfirmCS = new Slate.CutsceneController();
        takeConfirmCS.instance("SettingCS");
        takeConfirmCS.PlaySectionAndGetResponse("Intro", SettingConfirmBtnClickCallback);
    }

    public void onSettingCancelBtnClick(){
        Slate.CutsceneController takeCancelCS = new Slate.CutsceneController();
        takeCancelCS.instance("SettingCS");
        takeCancelCS.PlaySectionAndGetResponse("Section1", SettingCancelBtnClickCallback);
    }

    /// <summary>
    /// Applies the chosen volume and language, then closes settings and restores the menu, trigger,
    /// collect button and click control.
    /// </summary>
    void SettingConfirmBtnClickCallback(){
        GameManager.instance.SetBgmVolume(musicState * 0.33f);
        GameManager.instance.onChangeLanguage(GameManager.instance.languageList[languageState]);

        settingCanvas.enabled = false;
        mainCanvas.enabled = true;
        if (NewGameManager.instance.gameObject.activeInHierarchy)
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        triggerBtn.SetActive(true);

        triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
        triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);

        recoverButton(settingCanvas.transform.Find("Confirm").GetComponent<Button>());

        ClickManager.Instance.EnableControl();
    }

    /// <summary>
    /// Restores the volume saved when settings opened; the previewed language is dropped because
    /// only confirm applies it. Also the Escape path for settings.
    /// </summary>
    void SettingCancelBtnClickCallback(){
        GameManager.instance.SetBgmVolume(tmpMusicState * 0.33f);

        settingCanvas.enabled = false;
        mainCanvas.enabled = true;
        if (NewGameManager.instance.gameObject.activeInHierarchy)
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        triggerBtn.SetActive(true);

        triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
        triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);

        recoverButton(settingCanvas.transform.Find("Cancel").GetComponent<Button>());

        ClickManager.Instance.EnableControl();
    }

    //拍照菜单
    public void onPictureBtnClick(){
        // After the cutscene, AfterPicturePress plays the sound and the capture animation.
        GetComponent<UIFocus>().IsFocus = false;

        Slate.CutsceneController picturePressCS = new Slate.CutsceneController();
        picturePressCS.instance("PictureClick");
        picturePressCS.PlaySectionAndGetResponse("Intro", AfterPicturePress);
    }

    void AfterPicturePress() {
        GetComponent<UIFocus>().IsFocus = true;
        mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);

        // The photo sound goes through GameManager when it is active, otherwise through this
        // object's AudioSource.
        if (GameManager.instance.gameObject.activeInHierarchy == true)
        {
            GameManager.instance.SetSE("Picture");
        }
        else
        {
            AudioSource audioS = GetComponent<AudioSource>();
            audioS.clip = pictureSE;
            audioS.Play();
        }

        GetComponent<Animator>().Play("ScreenCapture", -1, 0);
    }

    /// <summary>
    /// Starts the capture as a coroutine so it can wait for the end of the frame.
    /// </summary>
    void AfterScreenCapture(){
        StartCoroutine(ScreenCapture());//截屏
    }

    /// <summary>
    /// Hides the menu, collect button and trigger, waits for the end of the frame so the rendered
    /// frame has no menu, then shows the picture canvas with the grabbed screen and writes it to
    /// the temporary cache as PNG.
    /// </summary>
    IEnumerator ScreenCapture(){
        mainCanvas.enabled = false;
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        triggerBtn.SetActive(false);
        yield return new WaitForEndOfFrame();
        // Enabled only after the wait, so the picture canvas itself is not in the captured frame.
        pictureCanvas.enabled = true;
        ClickManager.Instance.DisableControl();

        int width = Screen.width;
        int height = Screen.height;

        // The previous capture's texture and sprite are released first.
        if (shareTex != null)
        {
            Destroy(pictureCanvas.transform.Find("Screen").GetComponent<Image>().sprite);
            Destroy(shareTex);
        }
        // RGB24 without mipmaps, sized to the full screen; ReadPixels copies the current frame
        // into it and Apply uploads it for the sprite.
        shareTex = new Texture2D(width, height, TextureFormat.RGB24, false);
        shareTex.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
        shareTex.Apply();

        Transform ts = pictureCanvas.transform.Find("Screen");
        // Pivot at the centre; the sprite covers the whole texture.
        Sprite sprite = Sprite.Create(shareTex, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0.5f, 0.5f));

        ts.GetComponent<Image>().sprite = sprite;

        byte[] imagebytes = shareTex.EncodeToPNG();

        // sharePath is stored without the .png extension, which is added when writing and again
        // when the save copies the file.
        string picName = "YuME_" + DateTime.Now.ToShortTimeString();//返回存储图片名
        sharePath = Application.temporaryCachePath + "/" + picName;//分享路径
        System.IO.File.WriteAllBytes(sharePath + ".png", imagebytes);
    }

    /// <summary>
    /// After the cutscene, AfterPictureSavePress starts the save to the photo folder.
    /// </summary>
    public void onPictureSaveBtnClick(){
        Slate.CutsceneController savePictureCS = new Slate.CutsceneController();
        savePictureCS.instance("PictureUISaveClick");
        savePictureCS.PlaySectionAndGetResponse("Intro", AfterPictureSavePress);
    }

    /// <summary>
    /// Runs the save as a coroutine; all of its work happens before its only yield.
    /// </summary>
    void AfterPictureSavePress(){
        StartCoroutine(QueryPhotoLibraryAccess());
    }

    IEnumerator QueryPhotoLibraryAccess()
    {
        byte[] imagebytes = shareTex.EncodeToPNG();
        saveAccess = NativeFunctions.GetPhotoLibraryAccess();
        Debug.Log("Save Access " + saveAccess);

        // An access value of 0 is treated as granted, and anything else reports failure. The
        // success notice is sent once the copy is done; a copy that fails (no such folder, as on
        // iOS) reports failure.
        if (saveAccess == 0)
        {
            // The time's ':' is not allowed in a file name there.
            string picName = "YuME_" + DateTime.Now.ToShortTimeString().Replace(':', '-');//返回存储图片名
            // Fixed Android camera folder path; the copy from the cached PNG may throw, which the
            // catch below turns into a failure notice.
            string savePath = "/storage/emulated/0/DCIM/" + picName + ".png";
            string sourcePath = sharePath + ".png";
            Debug.Log("Save Access " + savePath + " " + sourcePath);

            try
            {
                // An existing file with the same minute-based name is overwritten.
                if (System.IO.File.Exists(savePath))
                {
                    System.IO.File.Copy(sourcePath, savePath, true);
                }
                else
                {
                    System.IO.File.Copy(sourcePath, savePath);
                }
                GameManager.instance.SetSE("Awake");
                NativeFunctions.NativeNotify(GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SAVE_PHOTO_SUCCESS_TEXT)));
            }
            catch (System.Exception e)
            {
                Debug.Log("Save Access Fail " + e.Message);
                NativeFunctions.NativeNotify(GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SAVE_PHOTO_FAIL_TEXT)));
            }
        }
        else
        {
            Debug.Log("Save Access Fail");
            NativeFunctions.NativeNotify(GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SAVE_PHOTO_FAIL_TEXT)));
        }

        yield return null;
    }


    /// <summary>
    /// After the cutscene, AfterPictureClosePress closes the picture view.
    /// </summary>
    public void onPictureCloseBtnClick(){
        Slate.CutsceneController closePictureCS = new Slate.CutsceneController();
        closePictureCS.instance("PictureUICloseClick");
        closePictureCS.PlaySectionAndGetResponse("Intro", AfterPictureClosePress);
    }

    /// <summary>
    /// Also the Escape path for the picture view; restores menu, collect button (NewGameManager
    /// active only), trigger and click control.
    /// </summary>
    void AfterPictureClosePress(){
        pictureCanvas.enabled = false;
        mainCanvas.enabled = true;
        if (NewGameManager.instance.gameObject.activeInHierarchy)
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        triggerBtn.SetActive(true);
        ClickManager.Instance.EnableControl();
    }

    public void onPictureShareQQBtnClick(){
        Slate.CutsceneController shareYixinCS = new Slate.CutsceneController();
        shareYixinCS.instance("YixinClick");
        shareYixinCS.PlaySectionAndGetResponse("Intro", AfterPictureShareQQPress);
    }

    /// <summary>
    /// Closes the picture view and restores the menu, trigger and click control.
    /// </summary>
    void AfterPictureShareQQPress(){
        pictureCanvas.enabled = false;
        mainCanvas.enabled = true;
        triggerBtn.SetActive(true);
        ClickManager.Instance.EnableControl();
    }

    public void onPictureShareWechatBtnClick(){
        Slate.CutsceneController shareWeixinCS = new Slate.CutsceneController();
        shareWeixinCS.instance("WeixinClick");
        shareWeixinCS.PlaySectionAndGetResponse("Intro", AfterPictureShareWechatPress);
    }

    /// <summary>
    /// Reports a share event with the current level log data from whichever manager is active, then
    /// shares the cached picture path.
    /// </summary>
    void AfterPictureShareWechatPress(){
        JsonData result = null;

        if (GameManager.instance.gameObject.activeInHierarchy == true)
        {
            result = GameManager.instance.GetCurrentLevelLogData();
        }
        else
        {
            result = NewGameManager.instance.GetCurrentLevelLogData();
        }
        UnisdkManager.Instance.SendPlayerEnterShare("weixin", result);

        GameManager.instance.SharePicToWechat(sharePath);

    }

    public void onPictureShareWeiboBtnClick(){
        Slate.CutsceneController shareWeiboCS = new Slate.CutsceneController();
        shareWeiboCS.instance("WeiboClick");
        shareWeiboCS.PlaySectionAndGetResponse("Intro", AfterPictureShareWeiboPress);
    }

    /// <summary>
    /// Same steps as the other share callbacks, for the Weibo target.
    /// </summary>
    void AfterPictureShareWeiboPress(){
        JsonData result = null;

        if (GameManager.instance.gameObject.activeInHierarchy == true)
        {
            result = GameManager.instance.GetCurrentLevelLogData();
        }
        else
        {
            result = NewGameManager.instance.GetCurrentLevelLogData(); 
        }
        UnisdkManager.Instance.SendPlayerEnterShare("weibo", result);

        GameManager.instance.SharePicToWeibo(sharePath);

    }

    public void onPictureShareFacebookBtnClick(){
        Slate.CutsceneController shareFacebookCS = new Slate.CutsceneController();
        shareFacebookCS.instance("FacebookClick");
        shareFacebookCS.PlaySectionAndGetResponse("Intro", AfterPictureShareFacebookPress);
    }


    /// <summary>
    /// Same steps as the other share callbacks, for the Facebook target.
    /// </summary>
    void AfterPictureShareFacebookPress(){
        JsonData result = null;

        if (GameManager.instance.gameObject.activeInHierarchy == true)
        {
            result = GameManager.instance.GetCurrentLevelLogData();
        }
        else
        {
            result = NewGameManager.instance.GetCurrentLevelLogData(); 
        }
        UnisdkManager.Instance.SendPlayerEnterShare("facebook", result);

        GameManager.instance.SharePicToFacebook(sharePath);

    }

    //帮助菜单
    public void onHelpBtnClick()
    {
        // After the cutscene, AfterHelpPress opens the help canvas.
        GetComponent<UIFocus>().IsFocus = false;

        Slate.CutsceneController helpPressCS = new Slate.CutsceneController();
        helpPressCS.instance("HelpClick");
        helpPressCS.PlaySectionAndGetResponse("Intro", AfterHelpPress);
    }

    /// <summary>
    /// Reports the tutorial event, hides the menu, shows help, blocks clicks, clears the red spot,
    /// then picks which help page to show.
    /// </summary>
    void AfterHelpPress(){
        JsonData result = null;

        if (GameManager.instance.gameObject.activeInHierarchy == true)
        {
            result = GameManager.instance.GetCurrentLevelLogData();
        }
        else
        {
            result = NewGameManager.instance.GetCurrentLevelLogData();
        }
        UnisdkManager.Instance.SendPlayerFindTutorial(result);

        GetComponent<UIFocus>().IsFocus = true;

        mainCanvas.enabled = false;
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        triggerBtn.SetActive(false);
        helpCanvas.enabled = true;
        //------------语言修改
        string language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());

        ClickManager.Instance.DisableControl();
        // Marks help as seen so Update will not bring the red spot back while helpActivate stays
        // true.
        helpActivate = true;
        transform.Find("HelpBtn/Image/RedSpot").gameObject.SetActive(false);
        if (GameManager.instance.gameObject.activeInHierarchy == true)
        {
            // While the current level is ahead of the recorded one, levels 1 to 3 get their own
            // page instead of the generic one; example: curLevel 2 shows Level2SpecialCanvas and
            // hides Canvas.
            if (GameManager.instance.recLevel < GameManager.instance.curLevel)
            {
                switch (GameManager.instance.curLevel)
                {
                    case 1:
                    case 2:
                    case 3:
                        helpCanvas.transform.Find("Canvas").gameObject.SetActive(false);
                        helpCanvas.transform.Find("Level" + GameManager.instance.curLevel + "SpecialCanvas").gameObject.SetActive(true);
                        break;
                    default:
                        AfterHelpLeftPress();
                        break;
                }
            }
            else
                AfterHelpLeftPress();
        }
        else if (NewGameManager.instance.recScene <= NewGameManager.instance.curScene)
        {
            // Scene-based equivalent for scenes 1 and 2; any other case falls back to the generic
            // page one.
            switch (NewGameManager.instance.curScene)
            {
                case 1:
                case 2:
                    helpCanvas.transform.Find("Canvas").gameObject.SetActive(false);
                    helpCanvas.transform.Find("Level" + NewGameManager.instance.curScene + "SpecialCanvas").gameObject.SetActive(true);
                    break;
                default:
                    AfterHelpLeftPress();
                    break;
            }
        }
        else
            AfterHelpLeftPress();
    }

    //向左键，回到左边菜单
    public void onHelpLeftBtnClick(){
        // After the cutscene, AfterHelpLeftPress shows page one.
        Slate.CutsceneController helpLeftClickCS = new Slate.CutsceneController();
        helpLeftClickCS.instance("HelpUILeftClick");
        helpLeftClickCS.PlaySectionAndGetResponse("Intro", AfterHelpLeftPress);
    }

    /// <summary>
    /// Shows page one with only the right arrow, and localizes its title and two steps; also the
    /// default opening page of help.
    /// </summary>
    void AfterHelpLeftPress()
    {

        helpCanvas.transform.Find("Canvas/Page1").gameObject.SetActive(true);//1页面开启
        helpCanvas.transform.Find("Canvas/Page2").gameObject.SetActive(false);//2页面关闭

        helpCanvas.transform.Find("Canvas/Right").gameObject.SetActive(true);//向右键可用
        helpCanvas.transform.Find("Canvas/Left").gameObject.SetActive(false);//向左键不可用

        GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page1/Title").GetComponent<Text>());
        GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page1/Step1/Text").GetComponent<Text>());
        GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page1/Step2/Text").GetComponent<Text>());
        helpCanvas.transform.Find("Canvas/Page1/Title").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.PROJECTION_HELP_TITLE_TEXT));
        helpCanvas.transform.Find("Canvas/Page1/Step1/Text").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.PROJECTION_HELP_STEP1_TEXT));
        helpCanvas.transform.Find("Canvas/Page1/Step2/Text").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.PROJECTION_HELP_STEP2_TEXT));
    }



    //向右键，前往右边菜单
    public void onHelpRightBtnClick(){
        // After the cutscene, AfterHelpRightPress shows page two.
        Slate.CutsceneController helpRightClickCS = new Slate.CutsceneController();
        helpRightClickCS.instance("HelpUIRightClick");
        helpRightClickCS.PlaySectionAndGetResponse("Intro", AfterHelpRightPress);
    }

    /// <summary>
    /// Shows page two with only the left arrow, and localizes its title and two steps.
    /// </summary>
    void AfterHelpRightPress()
    {
        helpCanvas.transform.Find("Canvas/Page1").gameObject.SetActive(false);//1页面关闭
        helpCanvas.transform.Find("Canvas/Page2").gameObject.SetActive(true);//2页面开启

        helpCanvas.transform.Find("Canvas/Right").gameObject.SetActive(false);//向右键不可用
        helpCanvas.transform.Find("Canvas/Left").gameObject.SetActive(true);//向左键可用

        GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page2/Title").GetComponent<Text>());
        GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page2/Step1/Text").GetComponent<Text>());
        GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page2/Step2/Text").GetComponent<Text>());
        helpCanvas.transform.Find("Canvas/Page2/Title").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.TIPS_HELP_TITLE_TEXT));
        helpCanvas.transform.Find("Canvas/Page2/Step1/Text").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.TIPS_HELP_STEP1_TEXT));
        helpCanvas.transform.Find("Canvas/Page2/Step2/Text").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.TIPS_HELP_STEP2_TEXT));
    }

    //退出帮助菜单
    public void onHelpCloseBtnClick(){
        // After the cutscene, AfterHelpClosePress closes help.
        Slate.CutsceneController helpCloseClickCS = new Slate.CutsceneController();
        helpCloseClickCS.instance("HelpUICloseClick");
        helpCloseClickCS.PlaySectionAndGetResponse("Intro", AfterHelpClosePress);
    }

    void AfterHelpClosePress()
    {
        // The collect button comes back only outside scene 0, and the trigger only outside scene 0
        // or when GameManager is active, matching the hidden state Start sets for scene 0.
        if (NewGameManager.instance.curScene != 0)
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        if (NewGameManager.instance.curScene != 0 || GameManager.instance.gameObject.activeInHierarchy == true)
        {
            triggerBtn.SetActive(true);
            triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
            triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);
        }
        mainCanvas.enabled = true;
        helpCanvas.enabled = false;
        ClickManager.Instance.EnableControl();
    }

    //---------------捐赠---------------
    public void onDonateBtnClick(){
        // Opens the donation canvas at once, with no cutscene, and localizes its description.
        mainCanvas.enabled = false;
        triggerBtn.SetActive(false);

        donateCanvas.enabled = true;

        GameManager.instance.ChangeFont(donateCanvas.transform.Find("Canvas/Desc/Text").GetComponent<Text>());
        donateCanvas.transform.Find("Canvas/Desc/Text").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.DONATE_TEXT));
    }
    /// <summary>
    /// Restores the menu and trigger without its fill effects and hides the donation canvas.
    /// </summary>
    public void onDonateCloseBtnClick(){
        mainCanvas.enabled = true;
        triggerBtn.SetActive(true);
        triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
        triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);
        donateCanvas.enabled = false;
    }

    //多模式启动功能
    public void onModeBtnClick()
    {
        // After the cutscene, AfterModePress opens the mode canvas.
        GetComponent<UIFocus>().IsFocus = false;

        Slate.CutsceneController modePressCS = new Slate.CutsceneController();
        modePressCS.instance("ModeClick");
        modePressCS.PlaySectionAndGetResponse("Intro", AfterModePress);
    }

    /// <summary>
    /// Closes the list and menu, shows the localized mode canvas and enables the
    /// HoloLogicBtnManager under GameManager's HolokitManager while this canvas is open.
    /// </summary>
    void AfterModePress()
    {
        GetComponent<UIFocus>().IsFocus = true;
        mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);

        mainCanvas.enabled = false;
        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        triggerBtn.SetActive(false);

        modeCanvas.enabled = true;
        GameManager.instance.ChangeFont(modeText);
        modeText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SWITCH_MR_MODE_TEXT));
        GameManager.instance.transform.Find("HolokitManager").GetComponent<HoloLogicBtnManager>().enabled = true;
    }


    //多模式启动取消
    public void onModeCancelBtnClick(){
        // Plays Section1 of the mode cutscene, then closes the mode canvas.
        Slate.CutsceneController modeCancelCS = new Slate.CutsceneController();
        modeCancelCS.instance("ModeCS");
        modeCancelCS.PlaySectionAndGetResponse("Section1", ModeCancelBtnClickCallback);
    }

    /// <summary>
    /// Restores the main menu, collect button and trigger, resets the Cancel button visuals and
    /// disables HoloLogicBtnManager again.
    /// </summary>
    public void ModeCancelBtnClickCallback()
    {
        modeCanvas.enabled = false;
        mainCanvas.enabled = true;

        if (NewGameManager.instance.gameObject.activeInHierarchy)
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        triggerBtn.SetActive(true);

        recoverButton(modeCanvas.transform.Find("Cancel").GetComponent<Button>());

        GameManager.instance.transform.Find("HolokitManager").GetComponent<HoloLogicBtnManager>().enabled = false;
    }

    /// <summary>
    /// Handler for the holo mode event: disables the EventSystem object if present, builds a new UI
    /// through GameManager for the current level, unsubscribes itself and destroys the previous UI
    /// object.
    /// </summary>
    public void DestroyUI()
    {
        bool iphonex;
        iphonex = NativeFunctions.IsIphoneX();
        GameObject EventSystemObj = GameObject.Find("EventSystem");
        if (EventSystemObj)
        {
            EventSystemObj.SetActive(false);
        }
        // The current UI object is captured before InstantiateUI runs, so the one destroyed
        // afterwards is the one that was on screen.
        GameObject ObjReset = GameManager.instance.UIObj;
        GameManager.instance.InstantiateUI(GameManager.instance.curLevel, true, iphonex);
        HoloModeSwitch.Instance.OpenHoloKitModeAction -= DestroyUI;
        if (ObjReset)
        {
            Destroy(ObjReset);
        }
    }

    /// <summary>
    /// Re-enables global click control so it is not left disabled if this object is destroyed while
    /// a dialog is open.
    /// </summary>
    void OnDestroy(){
        ClickManager.Instance.EnableControl();
    }

    /// <summary>
    /// Volume level 0 to 3 being edited in settings.
    /// </summary>
    private int musicState; //当前游戏的音量等级
    /// <summary>
    /// Index into GameManager's language list being previewed in settings.
    /// </summary>
    private int languageState;
    /// <summary>
    /// Cached screenshot path without extension, used for sharing and as the source of the save
    /// copy.
    /// </summary>
    private string sharePath;
    /// <summary>
    /// Last captured screen texture; released along with its sprite before the next capture.
    /// </summary>
    private Texture2D shareTex;
    /// <summary>
    /// Photo library access result; 0 means access was granted.
    /// </summary>
    private int saveAccess;

    /// <summary>
    /// Volume level when settings opened, restored on cancel.
    /// </summary>
    private int tmpMusicState;
}
