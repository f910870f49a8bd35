// The headset mode's part of the scenes: the headset UI that GameManager builds in the mode
// (normalHolokitUIPrefab: HoloUIManager and its six panels, each a Canvas its manager shows, their
// buttons wired as the inspector would, and the cutscenes their clicks play), the gaze cursor's
// prefab, and the in-level menu's way into the mode (its mode button and the mode panel's
// cutscenes; the panel's confirm is the headset key BTNA, read by TestScript).
using System.Collections.Generic;
using Slate;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static GameObject HoloUIPrefab()
    {
        GameObject ui = Engine.NewPrefab("HoloUI");
        Transform root = ui.transform;
        HoloUIManager manager = ui.AddComponent<HoloUIManager>();
        foreach (string path in new[] { "PictureUI/SharePlatform/Wechat", "PictureUI/SharePlatform/Weibo", "PictureUI/SharePlatform/Facebook" })
            Obj(path, root);
        Add<EventSystem>("EventSystem", root);
        foreach (string name in new[] { "BackBtnClick", "ResetBtnClick", "ModeBtnClick", "SettingBtnClick", "HelpBtnClick", "BackYesClick",
            "BackNoClick", "ResetYesClick", "ResetNoClick", "ModeYesClick", "ModeNoClick", "MusicLeftClick", "MusicRightClick",
            "LanguageLeftClick", "LanguageRightClick", "SettingYesClick", "SettingNoClick" })
            Add<Cutscene>(name, root);

        // The main menu's buttons in the order LEFT and RIGHT step through them.
        HoloMainUIManager main = Panel<HoloMainUIManager>("MainUI", root);
        main.uiManager = manager;
        main.buttonGroup = new List<Button> { Wired("MainUI/Back", root, main.onBackBtnClick), Wired("MainUI/Reset", root, main.onResetBtnClick),
            Wired("MainUI/Mode", root, main.onModeBtnClick), Wired("MainUI/Setting", root, main.onSettingBtnClick),
            Wired("MainUI/Help", root, main.onHelpBtnClick) };
        HoloBackUIManager back = Panel<HoloBackUIManager>("BackUI", root, "BackText");
        back.uiManager = manager;
        back.cancelBtn = Wired("BackUI/No", root, back.onCancelBtnClick);
        back.confirmBtn = Wired("BackUI/Yes", root, back.onConfirmBtnClick);
        HoloResetUIManager reset = Panel<HoloResetUIManager>("ResetUI", root, "ResetText");
        reset.uiManager = manager;
        reset.cancelBtn = Wired("ResetUI/No", root, reset.onCancelBtnClick);
        reset.confirmBtn = Wired("ResetUI/Yes", root, reset.onConfirmBtnClick);
        HoloModeUIManager mode = Panel<HoloModeUIManager>("ModeUI", root, "ModeText");
        mode.uiManager = manager;
        mode.cancelBtn = Wired("ModeUI/No", root, mode.onCancelBtnClick);
        mode.confirmBtn = Wired("ModeUI/Yes", root, mode.onConfirmBtnClick);

        // Settings: the music row (three notes), the language row, then cancel and confirm.
        HoloSettingUIManager setting = Panel<HoloSettingUIManager>("SettingUI", root, "LanguageSetting/Text");
        setting.uiManager = manager;
        Obj("SettingUI/MusicSetting/Choose", root);
        Obj("SettingUI/LanguageSetting/Choose", root);
        for (int i = 1; i <= 3; i++) Add<Image>("SettingUI/MusicSetting/Line/Note" + i, root);
        setting.musicButtonGroup = new List<Button> { Wired("SettingUI/MusicSetting/Left", root, setting.onVoiceDownBtnClick),
            Wired("SettingUI/MusicSetting/Right", root, setting.onVoiceUpBtnClick) };
        setting.languageButtonGroup = new List<Button> { Wired("SettingUI/LanguageSetting/Left", root, setting.onLanguageLeftBtnClick),
            Wired("SettingUI/LanguageSetting/Right", root, setting.onLanguageRightBtnClick) };
        setting.confirmButtonGroup = new List<Button> { Wired("SettingUI/Cancel", root, setting.onSettingCancelBtnClick),
            Wired("SettingUI/Confirm", root, setting.onSettingConfirmBtnClick) };

        // Help: two pages of a title and two steps, the arrows between them, and the close button.
        HoloHelpUIManager help = Panel<HoloHelpUIManager>("HelpUI", root, "Canvas/Page1/Title", "Canvas/Page1/Step1/Text",
            "Canvas/Page1/Step2/Text", "Canvas/Page2/Title", "Canvas/Page2/Step1/Text", "Canvas/Page2/Step2/Text");
        help.uiManager = manager;
        help.leftBtn = Wired("HelpUI/Canvas/Left", root, help.onLeftBtnClick);
        help.rightBtn = Wired("HelpUI/Canvas/Right", root, help.onRightBtnClick);
        help.cancelBtn = Wired("HelpUI/Cancel", root, help.onCancelBtnClick);
        return ui;
    }

    // A headset panel: its Canvas off until its manager shows it, its texts, then its manager.
    static T Panel<T>(string name, Transform root, params string[] texts) where T : Component
    {
        Add<Canvas>(name, root).enabled = false;
        foreach (string text in texts) Add<Text>(name + "/" + text, root);
        return Obj(name, root).AddComponent<T>();
    }
}
