/*
 * Drives the HoloKit settings panel from logical button input. Three rows (music volume, language,
 * confirm/cancel) are navigated with up and down, left and right act on the current row, A
 * activates the highlighted confirm-row button and B closes the panel. It hooks into HoloUIManager
 * by registering its update, enable and disable methods for HOLO_SETTING_UI, so UpdateSettingUI
 * runs each frame only while that state is current. Row actions send clicks to the assigned
 * buttons; the public on…Click handlers play a short cutscene and pass a callback that changes the
 * stored music step or language index. Volume changes are applied at once as a preview, while the
 * language is only applied on confirm.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Slate;

public class HoloSettingUIManager : MonoBehaviour
{
    public HoloUIManager uiManager;

    public List<Button> musicButtonGroup;
    public List<Button> languageButtonGroup;
    public List<Button> confirmButtonGroup;
    /// <summary>
    /// Selected row: 0 music, 1 language, 2 confirm/cancel. The modulo arithmetic in
    /// UpdateSettingUI keeps it in 0..2.
    /// </summary>
    private int _groupIndex;
    /// <summary>
    /// Which confirm-row button is current: true means confirmButtonGroup[1], false means
    /// confirmButtonGroup[0].
    /// </summary>
    private bool _confirm;
    /// <summary>
    /// Volume step in 0..3. The volume applied is step * 0.33, so step 3 gives 0.99.
    /// </summary>
    private int _musicState;
    private int _languageState;
    /// <summary>
    /// Step read when the panel opened, which the cancel path restores.
    /// </summary>
    private int _tmpMusicState;

    private void Awake()
    {
        _groupIndex = 0;
        _confirm = true;
        _musicState = 0;
        _languageState = 0;
        _tmpMusicState = 0;
    }

    private void Start()
    {
        // Registration needs the manager's dictionaries, which its Awake creates. Dictionary.Add
        // throws if this state already has an entry.
        uiManager.uiUpdateMethods.Add(HoloUIManager.HoloUIState.HOLO_SETTING_UI, UpdateSettingUI);
        uiManager.uiEnableMethods.Add(HoloUIManager.HoloUIState.HOLO_SETTING_UI, EnableSettingUI);
        uiManager.uiDisableMethods.Add(HoloUIManager.HoloUIState.HOLO_SETTING_UI, DisableSettingUI);
    }

    public void UpdateSettingUI()
    {
        // The highlight is refreshed before input is read, so a row change made below only shows
        // on the next frame.
        SelectButtonGroup(_groupIndex);

        if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.UP))
        {
            // Adding 2 mod 3 steps back with wrap-around: from row 0, (0 + 2) % 3 = 2, the confirm
            // row.
            _groupIndex = (_groupIndex + 2) % 3;
        }
        if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.DOWN))
        {
            _groupIndex = (_groupIndex + 1) % 3;
        }

        if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.LEFT))
        {
            switch (_groupIndex)
            {
                case 0:
                    // Sends a click to the music group's first button as if it were tapped. On the
                    // confirm row, left and right both just flip the choice.
                    ClickButton(musicButtonGroup[0]);
                    break;
                case 1:
                    ClickButton(languageButtonGroup[0]);
                    break;
                case 2:
                    _confirm = !_confirm;
                    break;
                default:
                    break;
            }
        }
        if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.RIGHT))
        {
            switch (_groupIndex)
            {
                case 0:
                    ClickButton(musicButtonGroup[1]);
                    break;
                case 1:
                    ClickButton(languageButtonGroup[1]);
                    break;
                case 2:
                    _confirm = !_confirm;
                    break;
                default:
                    break;
            }
        }
        if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA))
        {
            switch (_groupIndex)
            {
                case 0:

                    break;
                case 1:

                    break;
                case 2:
                    if (_confirm)
                    {
                        // Activates whichever confirm-row button SelectButtonGroup is currently
                        // highlighting.
                        ClickButton(confirmButtonGroup[1]);
                    }
                    else
                    {
                        ClickButton(confirmButtonGroup[0]);
                    }
                    break;
                default:
                    break;
            }
        }
        if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNB))
        {
            // B goes straight to no UI without restoring _tmpMusicState, so a previewed volume
            // stays in effect.
            uiManager.SetState(HoloUIManager.HoloUIState.HOLO_NONE_UI);
        }
    }
    public void EnableSettingUI()
    {
        // Converts a 0..1 volume to a step: 1.0 gives 100 / 33 = 3.03, truncated to 3, and 0.5
        // gives 1.51, truncated to 1.
        _musicState = (int)(GameManager.instance.GetBgmVolume() * 100 / 33);
        _tmpMusicState = _musicState;
        // Index into languageList. The language handlers wrap it over 13 entries.
        _languageState = GameManager.instance.languageList.IndexOf(GameManager.instance.language);
        Canvas canvas = GetComponent<Canvas>();
        canvas.enabled = true;
        ShowNote();
        ShowLanguage();
    }
    public void DisableSettingUI()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.enabled = false;
    }
    public void SelectButtonGroup(int selected)
    {
        switch (selected)
        {
            case 0:
                transform.Find("MusicSetting/Choose").gameObject.SetActive(true);
                transform.Find("LanguageSetting/Choose").gameObject.SetActive(false);
                // Clearing the event-system selection drops the highlight from any confirm button
                // while a setting row is active.
                transform.Find("../EventSystem").GetComponent<EventSystem>().SetSelectedGameObject(null);
                break;
            case 1:
                transform.Find("MusicSetting/Choose").gameObject.SetActive(false);
                transform.Find("LanguageSetting/Choose").gameObject.SetActive(true);
                transform.Find("../EventSystem").GetComponent<EventSystem>().SetSelectedGameObject(null);
                break;
            case 2:
                transform.Find("MusicSetting/Choose").gameObject.SetActive(false);
                transform.Find("LanguageSetting/Choose").gameObject.SetActive(false);
                if (_confirm)
                {
                    // Button.Select makes the button the event system's selected object, which
                    // gives it the visual highlight.
                    SelectButton(confirmButtonGroup[1]);
                }
                else
                {
                    SelectButton(confirmButtonGroup[0]);
                }
                break;
            default:
                break;
        }
    }
    public void SelectButton(Button btn)
    {
        btn.Select();
    }

    public void ClickButton(Button btn)
    {
        // Runs the pointer-click handlers on the button's object directly, so its onClick
        // listeners fire without a real pointer.
        ExecuteEvents.Execute(btn.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    public void onVoiceDownBtnClick()
    {
        CutsceneController cs = new CutsceneController();
        // Plays the Intro section of the named cutscene and passes AfterMusicLeftPress as the
        // response callback, where the change is made.
        cs.instance("MusicLeftClick");
        cs.PlaySectionAndGetResponse("Intro", AfterMusicLeftPress);
    }

    private void AfterMusicLeftPress()
    {
        _musicState--;
        // Clamps at 0. The new volume is applied immediately as a preview.
        _musicState = _musicState < 0 ? 0 : _musicState;
        GameManager.instance.SetBgmVolume(_musicState * 0.33f);
        ShowNote();
    }
    public void onVoiceUpBtnClick()
    {
        CutsceneController cs = new CutsceneController();
        cs.instance("MusicRightClick");
        cs.PlaySectionAndGetResponse("Intro", AfterMusicRightPress);
    }

    private void AfterMusicRightPress()
    {
        _musicState++;
        // Clamps at 3, the number of note images ShowNote lights.
        _musicState = _musicState > 3 ? 3 : _musicState;
        GameManager.instance.SetBgmVolume(_musicState * 0.33f);
        ShowNote();
    }
    public void onLanguageLeftBtnClick()
    {
        CutsceneController cs = new CutsceneController();
        cs.instance("LanguageLeftClick");
        cs.PlaySectionAndGetResponse("Intro", AfterLanguageLeftPress);
    }
    private void AfterLanguageLeftPress()
    {
        // Adding 12 mod 13 steps back with wrap-around: index 0 becomes 12. Only the shown text
        // changes here.
        _languageState = (_languageState + 12) % 13;
        ShowLanguage();
    }
    public void onLanguageRightBtnClick()
    {
        CutsceneController cs = new CutsceneController();
        cs.instance("LanguageRightClick");
        cs.PlaySectionAndGetResponse("Intro", AfterLanguageRightPress);
    }
    private void AfterLanguageRightPress()
    {
        _languageState = (_languageState + 1) % 13;
        ShowLanguage();

    }
    public void onSettingConfirmBtnClick()
    {
        CutsceneController cs = new CutsceneController();
        cs.instance("SettingYesClick");
        cs.PlaySectionAndGetResponse("Intro", AfterSettingYesPress);
    }
    private void AfterSettingYesPress()
    {
        uiManager.SetState(HoloUIManager.HoloUIState.HOLO_NONE_UI);
        GameManager.instance.SetBgmVolume(_musicState * 0.33f);
        // Reapplies the volume and commits the selected language. This path closes to no UI rather
        // than the main menu.
        GameManager.instance.onChangeLanguage(GameManager.instance.languageList[_languageState]);
    }

    public void onSettingCancelBtnClick()
    {
        CutsceneController cs = new CutsceneController();
        cs.instance("SettingNoClick");
        cs.PlaySectionAndGetResponse("Intro", AfterSettingNoPress);
    }
    private void AfterSettingNoPress()
    {
        // Cancel returns to the main menu and restores the volume read when the panel opened.
        uiManager.SetState(HoloUIManager.HoloUIState.HOLO_MAIN_UI);
        GameManager.instance.SetBgmVolume(_tmpMusicState * 0.33f);
    }

    private void ShowLanguage()
    {
        Transform tmp = transform.Find("LanguageSetting/Text");
        // Thai gets its own font; every other language uses the normal font.
        if (GameManager.instance.languageList[_languageState] == "Thai")
        {
            tmp.GetComponent<Text>().font = GameManager.instance.thaiFont;
        }
        else
        {
            tmp.GetComponent<Text>().font = GameManager.instance.normFont;
        }
        tmp.GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(
                GameManager.UIText.LANGUAGE_TEXT,GameManager.instance.languageList[_languageState]));
    }

    private void ShowNote()
    {
        Transform tmp = transform.Find("MusicSetting/Line");
        // Lights the first _musicState of three note images: step 2 enables children 0 and 1 and
        // disables child 2.
        for (int i = 0; i < 3; i++)
        {
            if (i < _musicState)
            {
                tmp.GetChild(i).GetComponent<Image>().enabled = true;
            }
            else
            {
                tmp.GetChild(i).GetComponent<Image>().enabled = false;
            }
        }
    }
}
