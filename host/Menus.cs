// The in-level menus, the base game's (GameManager.normalUIPrefab, TestScript) and the DLC's
// (NewGameManager.CESUIPrefab, NewMenuBarUIManager), and the scenes' old item panel: the blank
// parts that the menus, their triggers and ItemUIManager look up, each button wired to its
// handler as the inspector would, and the cutscenes the handlers play by name.
using System;
using Slate;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    // Each handler plays one of these before it acts (TriggerClick, the trigger's, is the scene's).
    const string MenuCutscenes = "BackClick ListCloseClick ResetClick YesCutScene backConfirmCS SettingClick "
        + "MusicLeftClick MusicRightClick LanguageLeftClick LanguageRightClick SettingCS PictureClick PictureUISaveClick "
        + "PictureUICloseClick YixinClick WeixinClick WeiboClick FacebookClick HelpClick HelpUILeftClick HelpUIRightClick "
        + "HelpUICloseClick ModeClick ModeCS";
    // The buttons both menus hold, "path=handler" (TestScript and NewMenuBarUIManager name their
    // handlers alike), in Paths' {a,b} form.
    const string MenuButtons = "mainUI/{ListBtn=ListPress,ListCancelLayer=ListCancelPress,HelpBtn=onHelpBtnClick};"
        + "mainUI/ListLayer/{backBtn=BackPress,resetBtn=ResetPress,voiceOpenBtn=voiceOpenBtnClick,voiceCloseBtn=voiceCloseBtnClick,"
        + "settingBtn=onSettingBtnClick,pictureBtn=onPictureBtnClick,donateBtn=onDonateBtnClick,modeBtn=onModeBtnClick,itemBtn=collectBtnClick};"
        + "BackUI/{Yes=BackYes,No=BackNo};ResetUI/{Yes=ResetYes,No=ResetNo};SettingUI/MusicSetting/{Left=onVoiceDownBtnClick,Right=onVoiceUpBtnClick};"
        + "SettingUI/LanguageSetting/{Left=onLanguageLeftBtnClick,Right=onLanguageRightBtnClick};"
        + "SettingUI/{Confirm=onSettingConfirmBtnClick,Cancel=onSettingCancelBtnClick};PictureUI/{Save=onPictureSaveBtnClick,Close=onPictureCloseBtnClick};"
        + "PictureUI/SharePlatform/{QQ=onPictureShareQQBtnClick,Wechat=onPictureShareWechatBtnClick,Weibo=onPictureShareWeiboBtnClick,"
        + "Facebook=onPictureShareFacebookBtnClick};HelpUI/Canvas/{Left=onHelpLeftBtnClick,Right=onHelpRightBtnClick};"
        + "HelpUI/Close=onHelpCloseBtnClick;DonateUI/Close=onDonateCloseBtnClick;ModeUI/Cancel=onModeCancelBtnClick";
    // The texts the menus write in the chosen language (the settings' language name is shaped by
    // the menu itself), then the menus' fields, "field=path".
    const string MenuLabels = "BackUI/BackText;ResetUI/ResetText;ModeUI/ModeText;DonateUI/Canvas/Desc/Text;"
        + "HelpUI/Canvas/Page{1,2}/{Title,Step1/Text,Step2/Text}";
    const string MenuFields = "triggerBtn=mainUI/triggerBtn;listBtn=mainUI/ListBtn;voiceOpenBtn=mainUI/ListLayer/voiceOpenBtn;"
        + "voiceCloseBtn=mainUI/ListLayer/voiceCloseBtn;backCanvas=BackUI;backText=BackUI/BackText;coverYes=BackUI/coverYes;"
        + "coverNO=BackUI/coverNO;backYes=BackUI/Yes;backNO=BackUI/No;resetCanvas=ResetUI;resetText=ResetUI/ResetText;"
        + "ImageActYes=ResetUI/ImageActYes;ImageActNo=ResetUI/ImageActNo;resetYes=ResetUI/Yes;resetNO=ResetUI/No;settingCanvas=SettingUI;"
        + "pictureCanvas=PictureUI;helpCanvas=HelpUI;donateCanvas=DonateUI;modeCanvas=ModeUI;modeText=ModeUI/ModeText";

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

    // An in-level menu: mainUI with its trigger (trigger) and the menu (menu), the trigger button
    // and its effects, the buttons wired to the menu's handlers, the parts its fields hold, the
    // settings' volume bars and language name, the screenshot's image, the panels closed (canvas
    // off), the handlers' cutscenes and the credits. Returns the menu.
    static MonoBehaviour Menu(string name, Type trigger, Type menu, string cutscenes)
    {
        Transform root = Engine.NewPrefab(name).transform;
        GameObject main = Obj("mainUI", root);
        main.AddComponent<Canvas>();
        main.AddComponent<Animator>();
        MonoBehaviour triggerUI = (MonoBehaviour)main.AddComponent(trigger);
        MonoBehaviour manager = (MonoBehaviour)main.AddComponent(menu);
        Engine.Wire(Add<Button>("mainUI/triggerBtn", root), Handler(triggerUI, "ClickHandler"));
        Obj("mainUI/triggerBtn/triggerOutline", root);
        TriggerEffects(triggerUI, root);
        foreach (string button in Paths(MenuButtons))
            Wired(button.Split('=')[0], root, Handler(manager, button.Split('=')[1]));
        Inactive("mainUI/ListCancelLayer", root);
        foreach (string label in Paths(MenuLabels)) Label(label, root);
        for (int i = 0; i < 3; i++) Add<Image>("SettingUI/MusicSetting/Line/Bar" + i, root);
        Add<Text>("SettingUI/LanguageSetting/Text", root);
        Add<Image>("PictureUI/Screen", root);
        foreach (string field in MenuFields.Split(';')) Set(manager, field, root);
        foreach (string panel in new[] { "SettingUI", "PictureUI", "HelpUI", "DonateUI", "ModeUI" })
            root.Find(panel).GetComponent<Canvas>().enabled = false;
        foreach (string cutscene in cutscenes.Split(' ')) Add<Cutscene>("Cutscenes/" + cutscene, root);
        StaffUI(root);
        return manager;
    }

    // The handler of that name on the component, as the inspector names it.
    static UnityAction Handler(MonoBehaviour component, string method)
    {
        return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), component, method);
    }

    // The base game's menu: TestScript with its focus, the user centre, the gallery from the map
    // (src 0), the help button's red spot, the first visit's help of levels 1-3, and the dialogs,
    // which TestScript shows by turning their objects on.
    static GameObject MenuUIPrefab()
    {
        TestScript menu = (TestScript)Menu("UI", typeof(TriggerUIManager), typeof(TestScript), MenuCutscenes + " UsrCenterClick");
        Transform root = menu.transform.parent;
        menu.gameObject.AddComponent<UIFocus>();
        Wired("mainUI/ListLayer/usrCenterBtn", root, menu.onUsrBtnClick);
        Wired("mainUI/CollectBtn", root, menu.onCollectBtnClick);
        Inactive("mainUI/HelpBtn/Image/RedSpot", root);
        for (int level = 1; level <= 3; level++) Inactive("HelpUI/Level" + level + "SpecialCanvas", root);
        menu.backCanvas.gameObject.SetActive(false);
        menu.resetCanvas.gameObject.SetActive(false);
        return root.gameObject;
    }

    // The DLC's menu (copied when a level turns active): NewMenuBarUIManager, the trigger's drop
    // sound, the help's hint cutscenes; its Start closes the dialogs.
    static GameObject CesUIPrefab()
    {
        MonoBehaviour menu = Menu("CESUI", typeof(NewTriggerUIManager), typeof(NewMenuBarUIManager), MenuCutscenes + " HelpActivate HelpBtnBreath");
        menu.gameObject.AddComponent<AudioSource>();
        return menu.transform.parent.gameObject;
    }
}
