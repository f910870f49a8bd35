/*
 * Drives a menu bar on a Unity canvas with modal dialogs for reset, back, settings, screenshot,
 * help, donate and display mode. Most button handlers play a named section of a Slate cutscene and
 * change the UI only in its completion callback, so what the player sees changes after the click
 * animation, not on the click. Opening a dialog usually hides the main canvas and the trigger
 * button and calls ClickManager.DisableControl; closing it reverses those steps and turns off the
 * trigger button's two effect children. Settings edits a volume step and a language index in
 * private fields; Confirm applies them and Cancel restores the volume. Start subscribes DestroyUI
 * to the HoloKit mode event, which rebuilds the whole UI.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using System.IO;


public class NewMenuBarUIManager : MonoBehaviour
{
	/// <summary>
	/// Reset confirmation dialog; ImageActYes and ImageActNo are highlight images turned on while
	/// the yes or no cutscene plays and turned off again in afterResetNo.
	/// </summary>
	public Canvas resetCanvas;
    public Button resetYes;
    public Button resetNO;
    public Text resetText;
    public Image ImageActYes;
    public Image ImageActNo;



    /// <summary>
    /// Back confirmation dialog; coverYes and coverNO serve it the way ImageActYes and ImageActNo
    /// serve the reset dialog.
    /// </summary>
    public Canvas backCanvas;
    public Button backYes;
    public Button backNO;
    public Text backText;
    public Image coverYes;
    public Image coverNO;
	public Canvas mainCanvas;
    /// <summary>
    /// Depth-of-field effect on the main camera, enabled while a confirmation dialog is open; every
    /// use checks for null because GetComponent returns null when the camera lacks it.
    /// </summary>
    DofNoDepth dof;
    public Button testBtn;
    /// <summary>
    /// Any value assigned in the inspector is replaced in Start by a scene lookup.
    /// </summary>
    public GameObject ItemCollectObject;


    public Button voiceOpenBtn;
    public Button voiceCloseBtn;
    public GameObject triggerBtn;
    public GameObject listBtn;
    /// <summary>
    /// Seconds spent in levels 1 to 3 while help has not been opened and recLevel is below
    /// curLevel; past 15 the help cutscene plays once.
    /// </summary>
    public float timer;
    /// <summary>
    /// Set true by the timer or by opening help, and no code in this class sets it back to false,
    /// so the automatic help prompt fires at most once per instance.
    /// </summary>
    public bool helpActivate;
    /// <summary>
    /// Read once in Start to choose which voice icon is visible.
    /// </summary>
    private	bool bgmSwitch;
    public	Text	modeText;

    //截图功能
    public Canvas settingCanvas;
    public Canvas pictureCanvas;
    public Canvas helpCanvas;
    public Canvas donateCanvas;
    public Canvas modeCanvas;
    /// <summary>
    /// Volume step from 0 to 3; the volume sent to GameManager is step * 0.33, so step 2 gives
    /// 0.66.
    /// </summary>
    private int _musicState;
    /// <summary>
    /// Index into GameManager.languageList, stepped with wraparound over 13 entries.
    /// </summary>
    private int _languageState;
    /// <summary>
    /// Cache path of the last capture without its ".png" extension; it stays null until a capture
    /// has run.
    /// </summary>
    private string _sharePath;
    /// <summary>
    /// Last captured screen texture; it also backs the sprite shown on the picture canvas.
    /// </summary>
    private Texture2D _shareTex;
    private int _saveAccess;
    /// <summary>
    /// Volume step at the moment settings opened, restored by Cancel.
    /// </summary>
    private int _tmpMusicState;



    // Start:开始执行
    void Start()
    {
        // Every dialog and highlight starts hidden; they are shown only by the matching callbacks.
        resetCanvas.enabled = false;
        backCanvas.enabled = false;
        coverYes.enabled = false;
        coverNO.enabled = false;
        ImageActYes.enabled = false;
        ImageActNo.enabled = false;
        bgmSwitch = GameManager.instance.bgmOn;
        Debug.Log(bgmSwitch + "bgm");
        // Shows exactly one of the two voice icons, matching the current music state.
        if (!bgmSwitch)
        {
            voiceOpenBtn.image.enabled = false;
            voiceCloseBtn.image.enabled = true;
        }
        else
        {
            voiceOpenBtn.image.enabled = true;
            voiceCloseBtn.image.enabled = false;
        }
		// Overrides the inspector value with the Canvas on this same object, which the callbacks
		// hide and show.
		mainCanvas = GetComponent<Canvas>();
        dof = Camera.main.gameObject.GetComponent<DofNoDepth>();
        // GameObject.Find only returns active objects, so ItemCollectUI must exist and be active
        // here or the next line throws.
        ItemCollectObject = GameObject.Find("ItemCollectUI");
        ItemCollectObject.GetComponent<Canvas>().enabled = false;
        
        
        
        // Fonts are set before the text so the localized strings draw in the font chosen for the
        // current language.
        GameManager.instance.ChangeFont(resetText);
        GameManager.instance.ChangeFont(backText);
        GameManager.instance.ChangeFont(modeText);
        resetText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.RESET_TEXT));
        backText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.WAKEUP_TEXT));
        modeText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SWITCH_MR_MODE_TEXT));
        // DestroyUI removes this subscription itself when it runs.
        HoloModeSwitch.Instance.OpenHoloKitModeAction += DestroyUI;
        // Scene 0 starts without the trigger and list buttons; AfterHelpClosePress keeps them
        // hidden there.
        if (NewGameManager.instance.curScene == 0)
        {
	        triggerBtn.SetActive(false);
	        listBtn.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
	    // Counts time only while a level above recLevel is being played and help has not been
	    // activated; for example, at 60 frames per second the prompt plays after about 900 frames.
	    if (!helpActivate && GameManager.instance.recLevel < GameManager.instance.curLevel)
	    {
		    switch (GameManager.instance.curLevel)
		    {
			    case 1:
			    case 2:
			    case 3:
                    timer += Time.deltaTime;
					if (timer > 15f)
					{
						Debug.Log("FUCK PLAY CUTSCENE");
                        helpActivate = true;
                        // Setting helpActivate before playing stops this branch from firing again
                        // on later frames.
                        Slate.CutsceneController helpCS = new Slate.CutsceneController();
                        helpCS.instance("HelpActivate");
                        helpCS.PlayOnlyOneSection("Intro");
					}
				    break;
		    }
	    }

        // While the mode dialog is open, the A logic button switches to HoloKit mode; that raises
        // the event DestroyUI is subscribed to.
        if (modeCanvas.enabled && HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA))
        {
	        Debug.Log("FUCK Ready to OpenHoloKitMode");
			HoloModeSwitch.Instance.OpenHoloKitMode();
        }		
    }

    /// <summary>
    /// Opens the item collection canvas with fixed placeholder texts.
    /// </summary>
    public void collectBtnClick()
    {
        ItemCollectObject.GetComponent<Canvas>().enabled = true;
        ItemCollectObject.GetComponent<ItemUIManager>().initItemUI("玩偶熊", "The function is under construction. Coming Soon...");
    }

    /*
     *暂停功能
     * 结束关卡功能
     * 恢复
     * 
     */
    public void BackPress()
    {
	    // Each handler in this class follows this pattern: build a controller, bind it to a named
	    // cutscene, then play one section and run the callback when it ends.
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("BackClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterBackPress);
    }

    /// <summary>
    /// The text is reloaded on each open so a language changed in settings shows in the dialog.
    /// </summary>
    void AfterBackPress()
    {
	    mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);
	    GameManager.instance.ChangeFont(backText);
	    backText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.WAKEUP_TEXT));
	    triggerBtn.SetActive(false);
		mainCanvas.enabled = false;
        // Layer -1 and normalized time 0 restart the disappear clip from its first frame even if
        // it was already playing.
        GetComponent<Animator>().Play("MenuDispear",-1,0f);
        backCanvas.enabled = true;
        // Clicks stay disabled until afterBackNo runs, which also happens on the yes path.
        ClickManager.Instance.DisableControl();
        backYes.enabled = true;
        backNO.enabled = true;
        if (dof != null)
        {
            dof.enabled = true;
        }
    }

    /// <summary>
    /// Shows the list and the ListCancelLayer, which the other callbacks hide again.
    /// </summary>
    public void ListPress()
    {
        GetComponent<Animator>().Play("MenuAppear",-1,0f);
		mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Closes the list through the ListCloseClick cutscene before the disappear clip runs.
    /// </summary>
    public void ListCancelPress()
    {

	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("ListCloseClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterListCancelPress);
    }
    
    public void AfterListCancelPress()
    {
        GetComponent<Animator>().Play("MenuDispear",-1,0f);
        mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);
    }

    public void ResetPress()
    {
	    
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("ResetClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterResetPress);
    }

    /// <summary>
    /// Mirrors AfterBackPress for the reset dialog, including the blur and the click lock.
    /// </summary>
    void AfterResetPress()
    {
	    mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);
	    GameManager.instance.ChangeFont(resetText);
	    resetText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.RESET_TEXT));
	    triggerBtn.SetActive(false);
	    
		mainCanvas.enabled = false;
	    GetComponent<Animator>().Play("MenuDispear",-1,0f);
		resetCanvas.enabled = true;
        ClickManager.Instance.DisableControl();
        resetYes.enabled = true;
        resetNO.enabled = true;
        if (dof != null)
        {
            dof.enabled = true;
        }
    }
    /// <summary>
    /// Yes and No play different sections of the same YesCutScene: Intro here, Section1 in ResetNo.
    /// </summary>
    public void ResetYes()
    {
        Debug.Log("ResetYes");
        ImageActYes.enabled = true;
        Debug.Log(ImageActYes.enabled);
        Slate.CutsceneController re = new Slate.CutsceneController();
        re.instance("YesCutScene");
        re.PlaySectionAndGetResponse("Intro",afterResetYes);

    }

    /// <summary>
    /// Puts the button image back to unit scale and a white colour so the dialog looks unpressed
    /// the next time it opens.
    /// </summary>
    private void recoverButton(Button btn)
    {
        btn.image.transform.localScale = new Vector3(1, 1, 1);
        btn.image.color = new Color(255, 255, 255, 255);
        Debug.Log(btn.image);
        Debug.Log(btn.image.color);
    }
    /// <summary>
    /// The dialog is closed and controls are restored before ResetGame, so the reset starts from
    /// the normal menu state.
    /// </summary>
    void afterResetYes()
    {
        afterResetNo();
        NewGameManager.instance.ResetGame();
    }
    public void ResetNo()
    {
        ImageActNo.enabled = true;
        
        Slate.CutsceneController re = new Slate.CutsceneController();
        re.instance("YesCutScene");
        re.PlaySectionAndGetResponse("Section1",afterResetNo);
        
    }
    /// <summary>
    /// Shared closing step for both reset answers; it also clears both highlights and the cover
    /// images.
    /// </summary>
    void afterResetNo()
    {
        triggerBtn.SetActive(true);
        // Turns off the trigger button's effect children so they do not stay visible when the
        // button comes back.
        triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
        triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);
        mainCanvas.enabled = true;
        resetCanvas.enabled = false;
        ClickManager.Instance.EnableControl();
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

    /// <summary>
    /// Yes plays the Intro section of backConfirmCS and No plays Section1; both end in afterBackNo.
    /// </summary>
    public void BackYes()
    {
        Debug.Log("confirm Back");
        coverYes.enabled = true;
        
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("backConfirmCS");
        cutsceneController.PlaySectionAndGetResponse("Intro",afterBackYes);
	
    }

    /// <summary>
    /// Restores the menu before ExitGame, in the same order as afterResetYes.
    /// </summary>
    void afterBackYes()
    {
        afterBackNo();
        NewGameManager.instance.ExitGame();					
    }

    public void BackNo()
    {
        coverNO.enabled = true;
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("backConfirmCS");
        cutsceneController.PlaySectionAndGetResponse("Section1",afterBackNo);
    }

    /// <summary>
    /// Closing step for both back answers; it undoes everything AfterBackPress set.
    /// </summary>
    void afterBackNo()
    {
        triggerBtn.SetActive(true);
        triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
        triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);
        mainCanvas.enabled = true;
        backCanvas.enabled = false;
        ClickManager.Instance.EnableControl();
        recoverButton(backYes);
        recoverButton(backNO);
        coverNO.enabled = false;
        coverYes.enabled = false;
        if (dof != null)
        {
            dof.enabled = false;
        }
    }

    //音频btn
    public void voiceOpenBtnClick()
    {
	    
	    // The open icon is shown while music is on, so clicking it turns music off and swaps to
	    // the closed icon.
	    GameManager.instance.SetBgmOff();
	    voiceCloseBtn.image.enabled = true;
	    voiceOpenBtn.image.enabled = false;
    }
    
    /// <summary>
    /// Reverse of voiceOpenBtnClick: turns music on and shows the open icon.
    /// </summary>
    public void voiceCloseBtnClick()
    {
	    GameManager.instance.SetBgmOn();
	    voiceOpenBtn.image.enabled = true;
	    voiceCloseBtn.image.enabled = false;
    }
    
    //设置
    public void onSettingBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("SettingClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterSettingPress);
    }

    void AfterSettingPress()
    {
	    mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);
	    // Truncation turns the volume back into a step: 0.66 gives 66 / 33 = 2, and 1.0 gives 100
	    // / 33 ≈ 3.03, which truncates to 3.
	    _musicState = (int)(GameManager.instance.GetBgmVolume() * 100 / 33);
	    _tmpMusicState = _musicState;
	    // The current language must be in languageList, since ShowLanguage indexes the list with
	    // this value.
	    _languageState = GameManager.instance.languageList.IndexOf(GameManager.instance.language);
	    settingCanvas.enabled = true;
	    mainCanvas.enabled = false;
	    GetComponent<Animator>().Play("MenuDispear",-1,0f);
	    triggerBtn.SetActive(false);
	    // The note images and language label are filled in on open so they match the saved state,
	    // not the last edit.
	    ShowNote();
	    ShowLanguage();
	    ClickManager.Instance.DisableControl();

    }

    public void onVoiceDownBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("MusicLeftClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterVoiceDownPress);
    }

    void AfterVoiceDownPress()
    {
	    // Clamps at 0 and applies the volume at once as a preview; Confirm applies it again and
	    // Cancel restores _tmpMusicState.
	    _musicState--;
	    _musicState = _musicState < 0 ? 0 : _musicState;
	    GameManager.instance.SetBgmVolume(_musicState * 0.33f);
	    ShowNote();
    }
    
    public void onVoiceUpBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("MusicRightClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterVoiceUpPress);
    }
    void AfterVoiceUpPress()
    {
	    _musicState++;
	    // Clamps at 3, so the highest volume sent is 0.99.
	    _musicState = _musicState > 3 ? 3 : _musicState;
	    GameManager.instance.SetBgmVolume(_musicState * 0.33f);
	    ShowNote();
	    
    }

    /// <summary>
    /// Lights the first _musicState of the three note images; step 2 turns on children 0 and 1 and
    /// turns off child 2. MusicSetting/Line needs at least three children, each with an Image.
    /// </summary>
    private void ShowNote()
    {
	    Transform line = settingCanvas.gameObject.transform.Find("MusicSetting/Line");
	    for (int i = 0; i < 3; i++)
	    {
		    line.GetChild(i).GetComponent<Image>().enabled = i < _musicState;
	    }
    }

    public void onLanguageLeftBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("LanguageLeftClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterLanguageLeftPress);
    }
    
    void AfterLanguageLeftPress()
    {
	    // Adding 12 modulo 13 steps back by one with wraparound: 5 becomes 4 and 0 becomes 12.
	    _languageState = (_languageState+12)%13;
	    ShowLanguage(); 
    }
    
    public void onLanguageRightBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("LanguageRightClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterLanguageRightPress);
    }
    void AfterLanguageRightPress()
    {
	    // Steps forward with wraparound, so 12 becomes 0.
	    _languageState = (_languageState+1)%13;
	    ShowLanguage();
    }

    private void ShowLanguage()
    {
	    
	    Transform line = settingCanvas.gameObject.transform.Find("LanguageSetting/Text");
	    // Thai names need thaiFont to render; every other language uses normFont.
	    if (GameManager.instance.languageList[_languageState] == "Thai")
	    {
		    line.GetComponent<Text>().font = GameManager.instance.thaiFont;
	    }
	    else
	    {
		    line.GetComponent<Text>().font = GameManager.instance.normFont;
	    }
	    // The label is built from the LANGUAGE_TEXT template and the selected list entry.
	    line.GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.LANGUAGE_TEXT,GameManager.instance.languageList[_languageState]));

    }

    /// <summary>
    /// Confirm plays the Intro section of SettingCS and Cancel plays Section1; the chosen callback
    /// decides whether the edits are kept.
    /// </summary>
    public void onSettingConfirmBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("SettingCS");
	    mgcs.PlaySectionAndGetResponse("Intro",SettingConfirmBtnClickCallback);
	    
    }
    public void onSettingCancelBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("SettingCS");
	    mgcs.PlaySectionAndGetResponse("Section1",SettingCancelBtnClickCallback);
	    
    }

    /// <summary>
    /// Applies the step and language chosen in the dialog, then reverses the changes made by
    /// AfterSettingPress.
    /// </summary>
    void SettingConfirmBtnClickCallback()
    {
	    GameManager.instance.SetBgmVolume(_musicState * 0.33f);
	    GameManager.instance.onChangeLanguage(GameManager.instance.languageList[_languageState]);
	    
	    settingCanvas.enabled = false;
	    mainCanvas.enabled = true;
	    triggerBtn.SetActive(true);
	    triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
	    triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);
	    recoverButton(settingCanvas.transform.Find("Confirm").GetComponent<Button>());
	    ClickManager.Instance.EnableControl();
    }
    /// <summary>
    /// Only the volume needs restoring, because language is applied only on confirm; the edited
    /// index is reloaded the next time settings opens.
    /// </summary>
    void SettingCancelBtnClickCallback()
    {
	    GameManager.instance.SetBgmVolume(_tmpMusicState * 0.33f);
	    settingCanvas.enabled = false;
	    mainCanvas.enabled = true;
	    triggerBtn.SetActive(true);
	    triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
	    triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);
	    recoverButton(settingCanvas.transform.Find("Cancel").GetComponent<Button>());
	    ClickManager.Instance.EnableControl();
    }
    
    //截图
    public void onPictureBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("PictureClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterPicturePress);
    }

    /// <summary>
    /// Plays the ScreenCapture animator state; the capture itself runs later, in
    /// AfterScreenCapture.
    /// </summary>
    void AfterPicturePress()
    {
	    mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);
	    GameManager.instance.SetSE("Picture");
	    GetComponent<Animator>().Play("ScreenCapture",-1,0f);
    }
    /// <summary>
    /// No method in this class calls it, so it is reached from outside the class.
    /// </summary>
    void AfterScreenCapture()
    {
	    StartCoroutine(ScreenCapture());

    }
    
    IEnumerator ScreenCapture()
	{
		// The menu and trigger are hidden and the frame is allowed to finish before ReadPixels, so
		// the capture shows the scene without them.
		mainCanvas.enabled = false;
		triggerBtn.SetActive(false);
		yield return new WaitForEndOfFrame (); 
		// The picture canvas appears only after the wait, so it is not in the captured image.
		pictureCanvas.enabled = true;
		ClickManager.Instance.DisableControl();
		int width = Screen.width;
		int height = Screen.height;
		// Full-screen RGB24 texture with no mipmaps; it stays alive in _shareTex for the save and
		// share actions, until the next capture releases it and its sprite.
		if (_shareTex != null)
		{
			// The old sprite is destroyed before its texture because it was created from that
			// texture.
			Destroy(pictureCanvas.transform.Find("Screen").GetComponent<Image>().sprite);
			Destroy(_shareTex);
		}
		_shareTex = new Texture2D (width, height, TextureFormat.RGB24, false);
		// Copies the finished frame from the screen into the texture; Apply then uploads it so the
		// sprite can show it.
		_shareTex.ReadPixels(new Rect (0, 0, width, height), 0, 0,true);
		_shareTex.Apply();
		Transform ts = pictureCanvas.transform.Find("Screen");
		// The sprite covers the whole texture, with its pivot at the centre.
		Sprite sprite = Sprite.Create(_shareTex, new Rect(0, 0,
			Screen.width, Screen.height), new Vector2(0.5f, 0.5f));
		ts.GetComponent<Image>().sprite = sprite;

		byte[] imagebytes = _shareTex.EncodeToPNG();
		// Writes a copy of the capture to the cache folder, replacing any earlier capture; the share
		// buttons hand on its path, kept without ".png" as the base menu keeps it.
		_sharePath = Application.temporaryCachePath + "/screencapture";
		File.WriteAllBytes(_sharePath + ".png", imagebytes);

	}

    //图片Ui后面的小按钮
    public void onPictureSaveBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("PictureUISaveClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterPictureSavePress);
    }
    void AfterPictureSavePress()
    {
	    StartCoroutine(QueryPhotoLibraryAccess());
    }
    
    /// <summary>
    /// Reads _shareTex directly, so it must run only after a capture; it plays the Awake sound
    /// effect and yields one frame.
    /// </summary>
    IEnumerator QueryPhotoLibraryAccess()
	{
		byte[] imagebytes = _shareTex.EncodeToPNG();

		GameManager.instance.SetSE("Awake");
		yield return null;
	}

    public void onPictureCloseBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("PictureUICloseClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterPictureClosePress);
	    
    }
    /// <summary>
    /// Closes the picture dialog without freeing the capture, so the share path and texture stay
    /// valid.
    /// </summary>
    void AfterPictureClosePress()
    {
	    pictureCanvas.enabled = false;
	    mainCanvas.enabled = true;
	    triggerBtn.SetActive(true);
	    ClickManager.Instance.EnableControl();
    }

    //图片上面的按钮
    public void onPictureShareQQBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("YixinClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterPictureShareQQPress);
    }
    
    /// <summary>
    /// Closes the picture dialog the same way AfterPictureClosePress does.
    /// </summary>
    void AfterPictureShareQQPress()
    {
	    pictureCanvas.enabled = false;
	    mainCanvas.enabled = true;
	    triggerBtn.SetActive(true);
	    ClickManager.Instance.EnableControl();
    }

    public void onPictureShareWechatBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("WeixinClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterPictureShareWechatPress);
    }
    
    /// <summary>
    /// Passes the path without ".png"; it stays null unless a capture has run first.
    /// </summary>
    void AfterPictureShareWechatPress()
    {
	    GameManager.instance.SharePicToWechat(_sharePath);
    }
    
    public void onPictureShareWeiboBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("WeiboClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterPictureShareWeiboPress);
    }
    /// <summary>
    /// Hands on the same path as the WeChat share.
    /// </summary>
    void AfterPictureShareWeiboPress()
    {
	    
	    GameManager.instance.SharePicToWeibo(_sharePath);
    }

    public void onPictureShareFacebookBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("FacebookClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterPictureShareFacebookPress);
    }
    /// <summary>
    /// Hands on the same path as the other share callbacks.
    /// </summary>
    void AfterPictureShareFacebookPress()
    {
	    GameManager.instance.SharePicToFacebook(_sharePath);
    }

    //帮助
    public void onHelpBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("HelpClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterHelpPress);
    }

    /// <summary>
    /// Opening help stops the automatic prompt: helpActivate stops the timer, and the breathing and
    /// HelpActivate cutscenes are stopped by rebinding one controller to each in turn.
    /// </summary>
    void AfterHelpPress()
    {
	    mainCanvas.enabled = false;
	    triggerBtn.SetActive(false);
	    helpCanvas.enabled = true;
	    ClickManager.Instance.DisableControl();
	    helpActivate = true;

	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("HelpBtnBreath");
	    mgcs.Stop();
	    
	    mgcs.instance("HelpActivate");
	    mgcs.Stop();
	    // In an unfinished level from 1 to 3, the level's own help replaces the general one;
	    // curLevel 2 shows "Level2SpecialCanvas". Any other case shows page 1 of the general help.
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
		    }
	    }
	    else
	    {
		    AfterHelpLeftPress();
	    }

	    
    }
    
    /// <summary>
    /// The left arrow leads back to page 1 of the general help.
    /// </summary>
    public void onHelpLeftBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("HelpUILeftClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterHelpLeftPress);
    }

    //原来的投影仪使用说明
    void AfterHelpLeftPress()
    {
	    helpCanvas.transform.Find("Canvas/Page1").gameObject.SetActive(true);
	    helpCanvas.transform.Find("Canvas/Page2").gameObject.SetActive(false);
	    helpCanvas.transform.Find("Canvas/Right").gameObject.SetActive(true);
	    helpCanvas.transform.Find("Canvas/Left").gameObject.SetActive(false);
	    
	    GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page1/Title").GetComponent<Text>());
	    GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page1/Step1/Text").GetComponent<Text>());
	    GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page1/Step2/Text").GetComponent<Text>());
	    
	    helpCanvas.transform.Find("Canvas/Page1/Title").GetComponent<Text>().text = 
		    GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.PROJECTION_HELP_TITLE_TEXT));
	    helpCanvas.transform.Find("Canvas/Page1/Step1/Text").GetComponent<Text>().text = 
		    GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.PROJECTION_HELP_STEP1_TEXT));
	    helpCanvas.transform.Find("Canvas/Page1/Step2/Text").GetComponent<Text>().text = 
		    GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.PROJECTION_HELP_STEP2_TEXT));

	    
    }

    public void onHelpRightBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("HelpUIRightClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterHelpRightPress);
    }
    //新增Tips使用说明
    void AfterHelpRightPress()
    {
	    helpCanvas.transform.Find("Canvas/Page1").gameObject.SetActive(false);
	    helpCanvas.transform.Find("Canvas/Page2").gameObject.SetActive(true);
	    helpCanvas.transform.Find("Canvas/Right").gameObject.SetActive(false);
	    helpCanvas.transform.Find("Canvas/Left").gameObject.SetActive(true);
        
	    
	    GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page2/Title").GetComponent<Text>());
	    GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page2/Step1/Text").GetComponent<Text>());
	    GameManager.instance.ChangeFont(helpCanvas.transform.Find("Canvas/Page2/Step2/Text").GetComponent<Text>());
	    
	    helpCanvas.transform.Find("Canvas/Page2/Title").GetComponent<Text>().text = 
		    GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.TIPS_HELP_TITLE_TEXT));
	    helpCanvas.transform.Find("Canvas/Page2/Step1/Text").GetComponent<Text>().text = 
		    GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.TIPS_HELP_STEP1_TEXT));
	    helpCanvas.transform.Find("Canvas/Page2/Step2/Text").GetComponent<Text>().text = 
		    GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.TIPS_HELP_STEP2_TEXT));
    }

    public void onHelpCloseBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("HelpUICloseClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterHelpClosePress);
    }

    /// <summary>
    /// In scene 0 the trigger stays hidden and the list button is hidden, matching the state Start
    /// sets up there.
    /// </summary>
    void AfterHelpClosePress()
    {
	    if (NewGameManager.instance.curScene != 0)
	    {
		    triggerBtn.SetActive(true);
		    triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
		    triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);
	    }
	    else
	    {
		    listBtn.SetActive(false);
	    }

	    mainCanvas.enabled = true;
	    helpCanvas.enabled = false;
	    ClickManager.Instance.EnableControl();
    }

    //捐赠
    public void onDonateBtnClick()
    {
	    mainCanvas.enabled = false;
	    triggerBtn.SetActive(false);
	    donateCanvas.enabled = true;
	    GameManager.instance.ChangeFont(donateCanvas.transform.Find("Canvas/Desc/Text").GetComponent<Text>());
	    donateCanvas.transform.Find("Canvas/Desc/Text").GetComponent<Text>().text =
		    GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.DONATE_TEXT));
    }
    /// <summary>
    /// Restores the main canvas and trigger, with its effect children off.
    /// </summary>
    public void onDonateCloseBtnClick()
    {
	    mainCanvas.enabled = true;
	    triggerBtn.SetActive(true);
	    triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
	    triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);
	    donateCanvas.enabled = false;
    }
    
    //新增模式切换按钮
    public void onModeBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("ModeClick");
	    mgcs.PlaySectionAndGetResponse("Intro",AfterModePress);
    }
    
    /// <summary>
    /// The HoloKit input component is enabled only while this dialog is open;
    /// ModeCancelBtnClickCallback disables it again.
    /// </summary>
    void AfterModePress()
    {
	    mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);
	    mainCanvas.enabled = false;
	    triggerBtn.SetActive(false);
	    
	    modeCanvas.enabled = true;

	    GameManager.instance.ChangeFont(modeText);
	    modeText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SWITCH_MR_MODE_TEXT));
		GameManager.instance.transform.Find("HolokitManager").GetComponent<HoloLogicBtnManager>().enabled = true;
    }
    
    public void onModeCancelBtnClick()
    {
	    Slate.CutsceneController mgcs = new Slate.CutsceneController();
	    mgcs.instance("ModeCS");
	    mgcs.PlaySectionAndGetResponse("Section1",ModeCancelBtnClickCallback);
	    
    }
    
    /// <summary>
    /// Closes the mode dialog and restores the main canvas, trigger button and Cancel button look.
    /// </summary>
    public void ModeCancelBtnClickCallback()
    {
	    modeCanvas.enabled = false;
	    mainCanvas.enabled = true;
	    triggerBtn.SetActive(true);

	    recoverButton(modeCanvas.transform.Find("Cancel").GetComponent<Button>());

	    GameManager.instance.transform.Find("HolokitManager").GetComponent<HoloLogicBtnManager>().enabled = false;
    }

    /// <summary>
    /// Swaps the UI for HoloKit mode: the EventSystem is turned off if present, UIObj is read
    /// before InstantiateUI so the old UI is the one destroyed, and the handler unsubscribes
    /// itself.
    /// </summary>
    public void DestroyUI()
    {
	    bool IsIphoneX = NativeFunctions.IsIphoneX();
	    GameObject evenSys = GameObject.Find("EventSystem");
		if(evenSys)
			evenSys.SetActive(false);
	    GameObject UIobj = GameManager.instance.UIObj;
	    GameManager.instance.InstantiateUI(GameManager.instance.curLevel, true, IsIphoneX);
	    HoloModeSwitch.Instance.OpenHoloKitModeAction -= DestroyUI;
	    if(UIobj)
		    Destroy(UIobj);
	    
    }

    /// <summary>
    /// Re-enables clicks so a lock set by an open dialog does not outlive this menu.
    /// </summary>
    private void OnDestroy()
    {
		ClickManager.Instance.EnableControl();	
    }
}
