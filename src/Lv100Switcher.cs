/*
 * Drives the button that switches the level select between base and DLC modes. The visible button
 * follows LevelSelectManager's SelectLvMode, and switching replays that button's effect. A red
 * notice spot appears once in base mode while no DLC record level is saved, until it is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lv100Switcher : MonoBehaviour {
    public GameObject SwitchRoot;
    public GameObject SwitchBtnBase;
    public GameObject SwitchBtnDlc;

    public GameObject BaseToDlcBtnEF;
    public GameObject DlcToBaseBtnEF;
    public GameObject NoticeRedSpot;
    public Text SwitchNotiText;

    private Image _baseBtnImg;
    private Image _dlcBtnImg;

    private bool _noticePlayed;

    /// <summary>
    /// This field is static, so after one press it is shared by every instance and no later
    /// switcher shows the spot again.
    /// </summary>
    private static bool _baseToDlcPressed = false;

    // Use this for initialization
    void Start () {
        _baseBtnImg = SwitchBtnBase.GetComponent<Image>();
        _dlcBtnImg = SwitchBtnDlc.GetComponent<Image>();

        _noticePlayed = false;

        string language = string.Empty;
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());

        // The notice text is read from the UI language table under this id, for the saved
        // language.
        int id = (int)NewUIManager.UITEXTTYPE.UI_SWITCH_NOTIFY_TEXT;
        string noticeText = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData(id),
            language);

        // DFPYuanW5GB is the font unless the language is Thai (Tahoma) or Russian (Arial).
        Font language_font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.DFPYuanW5GB);

        if (language == NewUIManager.UILANGUAGE.THAI)
        {
            language_font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        }
        else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
        {
            language_font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);
        }
        SwitchNotiText.text = noticeText;
        SwitchNotiText.font = language_font;
    }
	
	// Update is called once per frame
	void Update () {
	    if (!SwitchRoot.activeInHierarchy)
	    {
	        return;
	    }
	    if (!_noticePlayed&&!_baseToDlcPressed)
	    {
	        // The spot shows only when DlcRecLevel loads as -1, the default handed to Load, while
	        // in base mode; _noticePlayed then stops the check from repeating.
	        if (SaveLoadManager.Instance.DlcRecLevel.Load(-1) == -1 
                && LevelSelectManager.Instance.SelectLvMode == (int)AppManager.SECTION.BASE)
	        {
	            NoticeRedSpot.SetActive(true);
	            _noticePlayed = true;
	        }
        }
	}

    public void Hide()
    {
        SwitchRoot.SetActive(false);
    }

    public void Show()
    {

        ActiveSubBtn();
        SwitchRoot.SetActive(true);
    }

    public void SwitchMode(int mode = -1)
    {
        // -1 means the current mode: calling SwitchMode() in DLC mode shows the DLC button and
        // replays DlcToBaseBtnEF.
        if (mode == -1)
        {
            mode = LevelSelectManager.Instance.SelectLvMode;
        }
        ActiveSubBtn(mode);
        ActiveSwitchEF(mode);
    }

    void ActiveSubBtn(int mode = -1)
    {
        if (mode == -1)
        {
            mode = LevelSelectManager.Instance.SelectLvMode;
        }
        // A mode that is neither BASE nor DLC changes nothing; each case hides the effect tied to
        // its own button.
        switch (mode)
        {
            //base
            case (int)AppManager.SECTION.BASE:
                SwitchBtnBase.SetActive(true);
                SwitchBtnDlc.SetActive(false);
                BaseToDlcBtnEF.SetActive(false);
                break;
            //dlc
            case (int)AppManager.SECTION.DLC:
                SwitchBtnBase.SetActive(false);
                SwitchBtnDlc.SetActive(true);
                DlcToBaseBtnEF.SetActive(false);
                break;
        }
    }

    void ActiveSwitchEF(int mode = -1)
    {
        if (mode == -1)
        {
            mode = LevelSelectManager.Instance.SelectLvMode;
        }

        switch (mode)
        {
            case (int)AppManager.SECTION.BASE:
                // Only alpha is zeroed, so the button image vanishes while its effect plays.
                _baseBtnImg.color = new Color(
                    _baseBtnImg.color.r,
                    _baseBtnImg.color.g,
                    _baseBtnImg.color.b,
                    0
                    );
                // Deactivating first makes the activation happen even when the effect is already
                // active, so its enable-time behaviour runs again.
                BaseToDlcBtnEF.SetActive(false);
                BaseToDlcBtnEF.SetActive(true);
                break;
            case (int)AppManager.SECTION.DLC:
                _dlcBtnImg.color = new Color(
                    _dlcBtnImg.color.r,
                    _dlcBtnImg.color.g,
                    _dlcBtnImg.color.b,
                    0
                );
                DlcToBaseBtnEF.SetActive(false);
                DlcToBaseBtnEF.SetActive(true);
                break;
        }
        
    }

    public void OnPress()
    {
        // The first press in base mode after the spot appeared clears it for good; every press
        // then toggles the mode.
        if (!_baseToDlcPressed && _noticePlayed && LevelSelectManager.Instance.SelectLvMode == (int)AppManager.SECTION.BASE)
        {
            _baseToDlcPressed = true;
            _noticePlayed = false;
            NoticeRedSpot.SetActive(false);
        }
        LevelSelectManager.Instance.SwitchLvSelectMode();
    }
}
