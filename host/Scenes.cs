// The scenes' part at launch, as Unity's scene files would hold it: the first scene (the title)
// and the home scene Res/Level/level_100/level100, made of the game's real classes and only the
// blank placeholders (named objects, prefabs as bare hierarchies) that their own start-up looks
// up. The engine's calls into the game (animation events) are made by EngineEvents.
using System.Collections.Generic;
using System.Reflection;
using Slate;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public const string Home = "Res/Level/level_100/level100";

    /// <summary>The build list: the first scene at index 0, then the home scene.</summary>
    public static void Register()
    {
        SceneManager.AddToBuild("Start", BuildStart);
        SceneManager.AddToBuild(Home, BuildHome);
    }

    internal static GameObject Obj(string path, Transform parent = null)
    {
        GameObject go = null;
        foreach (string name in path.Split('/'))
        {
            Transform found = parent == null ? null : parent.Find(name);
            go = found != null ? found.gameObject : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            parent = go.transform;
        }
        return go;
    }

    static T Add<T>(string path, Transform parent = null) where T : Component
    {
        return Obj(path, parent).AddComponent<T>();
    }

    internal static GameObject Inactive(string path, Transform parent = null)
    {
        GameObject go = Obj(path, parent);
        go.SetActive(false);
        return go;
    }

    static void BuildStart()
    {
        Cutscene title = Add<Cutscene>("TitleAniCutscene");
        StartAniController start = Add<StartAniController>("StartAni");
        Add<Text>("Text", start.transform);
        start._logo_open = Inactive("logo_open", start.transform);
        start.ChineseTitle = Obj("ChineseTitle", start.transform);
        start._titleCutscene = title;
        Add<EngineEvents>("EngineEvents");
    }

    static void BuildHome()
    {
        Obj("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        Add<EngineEvents>("EngineEvents");
        foreach (string name in new[] { "showTextCS", "Cutscene", "DLCStartCutscene", "MapButterfly10Cutscene", "MapButterfly11Cutscene",
            "PurchaseButtonNotice", "LoadingCS", "PBPurchaseButtonClick", "PUICloseButtonClick", "PUIPurchaseButtonClick",
            "PDConfirmButtonClick", "PDCancleButtonClick", "guochangCutscene", "guochangBackCutscene" })
            Add<Cutscene>(name);
        for (int i = 1; i <= 12; i++)
            Add<Cutscene>("Level" + i + "Cutscene");
        for (int i = 201; i <= 211; i++)
        {
            Add<Cutscene>("Level" + i + "Cutscene");
            Add<Cutscene>("Level" + i + "Shake");
        }

        GameManager game = Add<GameManager>("GameManager");
        game.gameObject.AddComponent<AudioSource>();
        foreach (string se in new[] { "Awake", "Mist", "Picture", "Mechanism", "Drop" })
            Add<AudioSource>("SoundEffects/" + se, game.transform);
        GameObject holokit = Obj("HolokitManager", game.transform);
        holokit.AddComponent<HoloLogicBtnManager>();
        holokit.AddComponent<HoloLevelPlayController>();
        holokit.AddComponent<HoloModeSwitch>()._camController = holokit.AddComponent<HoloKit.HoloKitCameraRigController>();
        game.bgms.Add(new AudioClip());
        game.normalHomeUIPrefab = HomeUIPrefab();
        game.normalUIPrefab = MenuUIPrefab();
        // The collect panel the menu finds by name at its Start: a scene object, since the menu's
        // own dialogs and panels come wired in its inspector and this one alone is looked up.
        Add<Canvas>("ItemCollectUI");

        Add<NewGameManager>("NewGameManager");
        Panels.Fill(Add<NewUIManager>("NewUIManager"));
        Add<SaveLoadManager>("SaveLoadManager");
        Add<ArInstance>("ArInstance");
        Add<MiniAncor>("MiniAncor");
        Add<UnityARCameraManager>("UnityARCameraManager");
        GameObject arkit = Obj("ARManager ARkit");
        arkit.AddComponent<SceneLoader>();
        arkit.AddComponent<ARManager>();
        ClickManager click = Add<ClickManager>("ClickManager");
        click._clickEffect1 = Engine.NewPrefab("ClickEffect");
        HoloKitCursor cursor = Add<HoloKitCursor>("HoloKitCursor");
        cursor.Point = Obj("Point", cursor.transform);
        cursor.Frame = Obj("Frame", cursor.transform);
        cursor._frame = cursor.Frame.transform;
        Add<CollectManager>("CollectManager");
        Add<MusicManager>("MusicManager").gameObject.AddComponent<AudioSource>();
        LoginManager login = Add<LoginManager>("LoginManager");
        login.BgMask = Add<Image>("BgMask", login.transform);
        Add<BrivoRix.Unity3d.SdkU3dCallbackMessage>("RObj");
        Add<PurchaseManager>("PurchaseManager");
        Add<PreGameActiveProc>("PreGameActiveProc");
        Add<SkyboxController>("Skybox");
        Add<MistState>("ui_animafog").anim = Obj("ui_animafog").AddComponent<Animator>();
        Add<LevelSelectEvent>("LevelSelectEvent")._fadeInMask = Add<Image>("FadeInMask", Obj("LevelSelectEvent").transform);
        BuildMap();
    }

    static void BuildMap()
    {
        GameObject root = Obj("root");
        LevelSelectManager map = Add<LevelSelectManager>("LevelSelectManager");
        DLevel100Dissolve dissolve = map.gameObject.AddComponent<DLevel100Dissolve>();
        map._root = root;
        map._sceneBase = Obj("level_100/base", root.transform);
        map._sceneDlc = Obj("level_100/dlc", root.transform);
        map._board = Obj("board", map._sceneBase.transform);
        map._board.AddComponent<MeshRenderer>();
        map._board.AddComponent<BoardshowScript>();
        map._dlcMap = Obj("dlcMap", map._sceneDlc.transform);
        map._dlcMap.AddComponent<MeshRenderer>();
        map._dlcMap.AddComponent<BoardshowScript>();
        map._girl = Obj("girl", map._sceneBase.transform);
        map._dlcButterfly = Obj("butterfly", map._sceneDlc.transform);
        map._boardShowEF = Obj("boardShowEF", map._sceneBase.transform);
        map._mapShowEF = Obj("mapShowEF", map._sceneDlc.transform);
        map._mapShowEF2 = Obj("mapShowEF2", map._sceneDlc.transform);
        map._zhunxing = Engine.NewPrefab("zhunxing");
        map._dlcZhunxing = Engine.NewPrefab("dlcZhunxing");
        dissolve.BaseBoard = map._board;
        dissolve.DlcMap = map._dlcMap;
        dissolve.BaseToDlcEF = Obj("BaseToDlcEF", root.transform);
        dissolve.DlcToBaseEF = Obj("DlcToBaseEF", root.transform);
        LevelItems(map._levelItems, map._board.transform, 12);
        LevelItems(map._dlcLevelItems, map._dlcMap.transform, 11);
        map.UserCenterUI = Engine.NewPrefab("UserCenterUI");
        UserCenterButton userCenter = map.UserCenterUI.AddComponent<UserCenterButton>();
        typeof(UserCenterButton).GetField("_redSpot", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(userCenter, Obj("RedSpot", map.UserCenterUI.transform));
    }

    // The level selectors stand in a row a tenth of a metre apart on their board.
    static void LevelItems(List<GameObject> items, Transform board, int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject item = Inactive("LevelItem" + (i + 1), board);
            item.transform.localPosition = new Vector3(-0.55f + 0.1f * i, 0f, 0f);
            item.AddComponent<SphereCollider>().radius = 0.04f;
            ClickTargetObject target = item.AddComponent<ClickTargetObject>();
            target.type = ClickTargetObject.ClickTargetType.LevelSelector;
            target.id = i + 1;
            items.Add(item);
        }
    }

    // The home UI: the Home button, its scan text and the base/DLC switch.
    static GameObject HomeUIPrefab()
    {
        GameObject ui = Engine.NewPrefab("HomeUI");
        HomeButton home = ui.AddComponent<HomeButton>();
        Add<Text>("showText", ui.transform);
        home._chixuEffect = Obj("chixuEffect", ui.transform);
        home._dianjiEffect = Obj("dianjiEffect", ui.transform);
        home.HealthyText = Add<Text>("HealthyText", ui.transform);
        home._fadeDuration = 1f;
        Lv100Switcher switcher = ui.AddComponent<Lv100Switcher>();
        switcher.SwitchRoot = Inactive("Switch", ui.transform);
        switcher.SwitchBtnBase = Add<Image>("BaseBtn", switcher.SwitchRoot.transform).gameObject;
        switcher.SwitchBtnDlc = Add<Image>("DlcBtn", switcher.SwitchRoot.transform).gameObject;
        switcher.BaseToDlcBtnEF = Obj("BaseToDlcBtnEF", switcher.SwitchRoot.transform);
        switcher.DlcToBaseBtnEF = Obj("DlcToBaseBtnEF", switcher.SwitchRoot.transform);
        switcher.NoticeRedSpot = Obj("NoticeRedSpot", switcher.SwitchRoot.transform);
        switcher.SwitchNotiText = Add<Text>("NotiText", switcher.SwitchRoot.transform);
        return ui;
    }

    // The in-level UI: the main menu (mainUI, its TestScript and the buttons it hides), the menu's
    // dialogs (inactive) and panels (canvas off) as closed at the start, the share buttons.
    static GameObject MenuUIPrefab()
    {
        GameObject ui = Engine.NewPrefab("UI");
        Transform root = ui.transform;
        GameObject main = Obj("mainUI", root);
        main.AddComponent<Canvas>();
        main.AddComponent<TriggerUIManager>();
        main.AddComponent<Animator>();
        main.AddComponent<UIFocus>();
        TestScript menu = main.AddComponent<TestScript>();
        menu.backCanvas = Add<Canvas>("BackUI", root);
        menu.resetCanvas = Add<Canvas>("ResetUI", root);
        menu.settingCanvas = Add<Canvas>("SettingUI", root);
        menu.pictureCanvas = Add<Canvas>("PictureUI", root);
        menu.helpCanvas = Add<Canvas>("HelpUI", root);
        menu.modeCanvas = Add<Canvas>("ModeUI", root);
        menu.backCanvas.gameObject.SetActive(false);
        menu.resetCanvas.gameObject.SetActive(false);
        foreach (Canvas panel in new[] { menu.settingCanvas, menu.pictureCanvas, menu.helpCanvas, menu.modeCanvas })
            panel.enabled = false;
        foreach (string path in new[] { "PictureUI/SharePlatform/Wechat", "PictureUI/SharePlatform/Weibo", "PictureUI/SharePlatform/Facebook",
            "mainUI/triggerBtn/triggerOutline", "mainUI/triggerBtn/Effect_button_tianchong_end",
            "mainUI/triggerBtn/Effect_button_tianchong_dianji", "mainUI/triggerBtn/Effect_button_tianchong" })
            Obj(path, root);
        foreach (string path in new[] { "mainUI/ListLayer/settingBtn", "mainUI/ListLayer/usrCenterBtn" })
            Add<RectTransform>(path, root);
        Inactive("mainUI/ListCancelLayer", root);
        Inactive("mainUI/HelpBtn/Image/RedSpot", root);
        menu.triggerBtn = Obj("mainUI/triggerBtn", root);
        menu.listBtn = Obj("mainUI/ListBtn", root);
        menu.voiceOpenBtn = Add<Image>("mainUI/ListLayer/voiceOpenBtn", root).gameObject.AddComponent<Button>();
        menu.voiceCloseBtn = Add<Image>("mainUI/ListLayer/voiceCloseBtn", root).gameObject.AddComponent<Button>();
        menu.backText = Add<Text>("BackUI/BackText", root);
        menu.coverYes = Add<Image>("BackUI/coverYes", root);
        menu.coverNO = Add<Image>("BackUI/coverNO", root);
        menu.resetText = Add<Text>("ResetUI/ResetText", root);
        menu.ImageActYes = Add<Image>("ResetUI/ImageActYes", root);
        menu.ImageActNo = Add<Image>("ResetUI/ImageActNo", root);
        menu.modeText = Add<Text>("ModeUI/ModeText", root);
        return ui;
    }
}

/// <summary>The engine's calls into the game that an animation's events would make.</summary>
public class EngineEvents : MonoBehaviour
{
    const float LogoClipLength = 2f;
    float _started;
    bool _boardShown;

    void Start()
    {
        _started = Time.time;
    }

    void Update()
    {
        StartAniController start = FindObjectOfType<StartAniController>();
        if (start != null && start._state == StartAniController.StartAniState.INIT && Time.time - _started >= LogoClipLength)
            start.LogoAniCallback();

        // The board-show clip of the map's intro cutscene (base or DLC) shows the level items.
        if (!_boardShown && (Playing("Cutscene") || Playing("DLCStartCutscene")))
        {
            _boardShown = true;
            FindObjectOfType<BoardshowScript>().ShowLevelSelectItems();
        }
    }

    static bool Playing(string cutscene)
    {
        GameObject go = GameObject.Find(cutscene);
        return go != null && go.GetComponent<Cutscene>().isActive;
    }
}
