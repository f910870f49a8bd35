// The base game's in-level menu (GameManager.normalUIPrefab) and the scenes' old item panel: the
// blank parts that TestScript, TriggerUIManager and ItemUIManager look up, each button wired to
// its handler as the inspector would, and the cutscenes the handlers play by name.
using Slate;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    // Each handler plays one of these before it acts (TriggerClick, the trigger's, is the scene's).
    const string MenuCutscenes = "BackClick ListCloseClick ResetClick YesCutScene backConfirmCS UsrCenterClick SettingClick "
        + "MusicLeftClick MusicRightClick LanguageLeftClick LanguageRightClick SettingCS PictureClick PictureUISaveClick "
        + "PictureUICloseClick YixinClick WeixinClick WeiboClick FacebookClick HelpClick HelpUILeftClick HelpUIRightClick "
        + "HelpUICloseClick ModeClick ModeCS";

    // A button (with its Image) whose click calls the handler, as wired in the inspector.
    static Button Wired(string path, Transform parent, UnityAction handler)
    {
        Button button = Add<Image>(path, parent).gameObject.AddComponent<Button>();
        Engine.Wire(button, handler);
        return button;
    }

    // A text the game writes in the chosen language, shaped when that is Arabic.
    static Text Label(string path, Transform parent)
    {
        Text text = Add<Text>(path, parent);
        text.gameObject.AddComponent<ArabicText>();
        return text;
    }

    // The old item panel (the menu's item button shows it): ItemUIManager finds its text, image and
    // canvas by name; a click on its Panel closes it.
    static void ItemPanel()
    {
        GameObject panel = Add<Canvas>("ItemCollectUI").gameObject;
        Add<Text>("TextShow", panel.transform);
        Add<Image>("Image", panel.transform);
        Wired("Panel", panel.transform, panel.AddComponent<ItemUIManager>().clickItemUI);
    }

    // The in-level UI: the main menu (mainUI, its TestScript, the buttons it hides and its list),
    // the menu's dialogs (inactive) and panels (canvas off) as closed at the start, the share
    // buttons, the credits.
    static GameObject MenuUIPrefab()
    {
        GameObject ui = Engine.NewPrefab("UI");
        Transform root = ui.transform;
        GameObject main = Obj("mainUI", root);
        main.AddComponent<Canvas>();
        TriggerUIManager trigger = main.AddComponent<TriggerUIManager>();
        main.AddComponent<Animator>();
        main.AddComponent<UIFocus>();
        TestScript menu = main.AddComponent<TestScript>();
        foreach (string name in MenuCutscenes.Split(' '))
            Add<Cutscene>("Cutscenes/" + name, root);
        foreach (string path in new[] { "mainUI/triggerBtn/triggerOutline", "mainUI/triggerBtn/Effect_button_tianchong_end",
            "mainUI/triggerBtn/Effect_button_tianchong_dianji", "mainUI/triggerBtn/Effect_button_tianchong" })
            Obj(path, root);
        menu.triggerBtn = Obj("mainUI/triggerBtn", root);
        Engine.Wire(menu.triggerBtn.AddComponent<Button>(), trigger.ClickHandler);
        TriggerEffects(trigger, root);

        menu.listBtn = Wired("mainUI/ListBtn", root, menu.ListPress).gameObject;
        Wired("mainUI/ListCancelLayer", root, menu.ListCancelPress).gameObject.SetActive(false);
        Wired("mainUI/ListLayer/backBtn", root, menu.BackPress);
        Wired("mainUI/ListLayer/resetBtn", root, menu.ResetPress);
        menu.voiceOpenBtn = Wired("mainUI/ListLayer/voiceOpenBtn", root, menu.voiceOpenBtnClick);
        menu.voiceCloseBtn = Wired("mainUI/ListLayer/voiceCloseBtn", root, menu.voiceCloseBtnClick);
        Wired("mainUI/ListLayer/settingBtn", root, menu.onSettingBtnClick);
        Wired("mainUI/ListLayer/usrCenterBtn", root, menu.onUsrBtnClick);
        Wired("mainUI/ListLayer/pictureBtn", root, menu.onPictureBtnClick);
        Wired("mainUI/ListLayer/donateBtn", root, menu.onDonateBtnClick);
        Wired("mainUI/ListLayer/modeBtn", root, menu.onModeBtnClick);
        Wired("mainUI/ListLayer/itemBtn", root, menu.collectBtnClick);
        Wired("mainUI/HelpBtn", root, menu.onHelpBtnClick);
        Inactive("mainUI/HelpBtn/Image/RedSpot", root);

        menu.backCanvas = Add<Canvas>("BackUI", root);
        menu.backText = Label("BackUI/BackText", root);
        menu.coverYes = Add<Image>("BackUI/coverYes", root);
        menu.coverNO = Add<Image>("BackUI/coverNO", root);
        menu.backYes = Wired("BackUI/Yes", root, menu.BackYes);
        menu.backNO = Wired("BackUI/No", root, menu.BackNo);
        menu.resetCanvas = Add<Canvas>("ResetUI", root);
        menu.resetText = Label("ResetUI/ResetText", root);
        menu.ImageActYes = Add<Image>("ResetUI/ImageActYes", root);
        menu.ImageActNo = Add<Image>("ResetUI/ImageActNo", root);
        menu.resetYes = Wired("ResetUI/Yes", root, menu.ResetYes);
        menu.resetNO = Wired("ResetUI/No", root, menu.ResetNo);
        menu.backCanvas.gameObject.SetActive(false);
        menu.resetCanvas.gameObject.SetActive(false);

        // Settings: three volume bars, the language's name (which the menu shapes itself).
        menu.settingCanvas = Add<Canvas>("SettingUI", root);
        for (int i = 0; i < 3; i++) Add<Image>("SettingUI/MusicSetting/Line/Bar" + i, root);
        Wired("SettingUI/MusicSetting/Left", root, menu.onVoiceDownBtnClick);
        Wired("SettingUI/MusicSetting/Right", root, menu.onVoiceUpBtnClick);
        Add<Text>("SettingUI/LanguageSetting/Text", root);
        Wired("SettingUI/LanguageSetting/Left", root, menu.onLanguageLeftBtnClick);
        Wired("SettingUI/LanguageSetting/Right", root, menu.onLanguageRightBtnClick);
        Wired("SettingUI/Confirm", root, menu.onSettingConfirmBtnClick);
        Wired("SettingUI/Cancel", root, menu.onSettingCancelBtnClick);
        menu.pictureCanvas = Add<Canvas>("PictureUI", root);
        Add<Image>("PictureUI/Screen", root);
        Wired("PictureUI/Save", root, menu.onPictureSaveBtnClick);
        Wired("PictureUI/Close", root, menu.onPictureCloseBtnClick);
        Wired("PictureUI/SharePlatform/QQ", root, menu.onPictureShareQQBtnClick);
        Wired("PictureUI/SharePlatform/Wechat", root, menu.onPictureShareWechatBtnClick);
        Wired("PictureUI/SharePlatform/Weibo", root, menu.onPictureShareWeiboBtnClick);
        Wired("PictureUI/SharePlatform/Facebook", root, menu.onPictureShareFacebookBtnClick);
        // Help: two pages (Canvas), the first visit's special page of levels 1-3 instead, Close.
        menu.helpCanvas = Add<Canvas>("HelpUI", root);
        foreach (string page in new[] { "Page1", "Page2" })
            foreach (string text in new[] { "Title", "Step1/Text", "Step2/Text" })
                Label("HelpUI/Canvas/" + page + "/" + text, root);
        Wired("HelpUI/Canvas/Left", root, menu.onHelpLeftBtnClick);
        Wired("HelpUI/Canvas/Right", root, menu.onHelpRightBtnClick);
        for (int level = 1; level <= 3; level++) Inactive("HelpUI/Level" + level + "SpecialCanvas", root);
        Wired("HelpUI/Close", root, menu.onHelpCloseBtnClick);
        menu.donateCanvas = Add<Canvas>("DonateUI", root);
        Label("DonateUI/Canvas/Desc/Text", root);
        Wired("DonateUI/Close", root, menu.onDonateCloseBtnClick);
        menu.modeCanvas = Add<Canvas>("ModeUI", root);
        menu.modeText = Label("ModeUI/ModeText", root);
        Wired("ModeUI/Cancel", root, menu.onModeCancelBtnClick);
        foreach (Canvas panel in new[] { menu.settingCanvas, menu.pictureCanvas, menu.helpCanvas, menu.donateCanvas, menu.modeCanvas })
            panel.enabled = false;

        StaffUI(root);
        return ui;
    }
}
