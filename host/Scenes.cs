// The scenes' part, as Unity's scene files would hold it: the first scene (the title), the base
// levels 1-12, the home scene Res/Level/level_100/level100 and the DLC levels (DlcScenes.cs), and,
// started on its own, the SDK's demo screen, made of the game's real classes and only the blank
// placeholders (named objects, prefabs as bare hierarchies) that their own code looks up. The
// engine's calls into the game (animation and cutscene events) are made by EngineEvents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Slate;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    public const string Home = "Res/Level/level_100/level100";

    /// <summary>The build list: the first scene at index 0, base level N at index N (GameManager
    /// loads a level by its position + 1), then the home scene, then the DLC levels.</summary>
    public static void Register()
    {
        // The project's script execution order: the home UI's Home button hands itself to the map
        // before the map, back from a level, shows its switch.
        Engine.ExecutionOrder(typeof(HomeButton), -100);
        SceneManager.AddToBuild("Start", BuildStart);
        for (int level = 1; level <= BaseLevels.Length; level++)
        {
            int id = level;
            SceneManager.AddToBuild("Res/Level/level_" + id.ToString("00") + "/level" + id.ToString("00"), () => BuildLevel(id));
        }
        SceneManager.AddToBuild(Home, BuildHome);
        RegisterDlc();
    }

    /// <summary>The SDK's demo screen on its own (no scene of the game holds it): one object RObj,
    /// the object DEMO names for the SDK's answers, with DEMO and the game's callback class.</summary>
    public static void RegisterDemo()
    {
        SceneManager.AddToBuild("Demo", () =>
        {
            GameObject demo = Obj("RObj");
            demo.AddComponent<DEMO>();
            demo.AddComponent<BrivoRix.Unity3d.SdkU3dCallbackMessage>();
        });
    }

    // What each base level's code looks up besides its key points and mechanisms (which come from
    // its rows in the tables): first the cutscenes it plays, then "Component:path;path..." below
    // root/level_NN.
    static readonly string[][] BaseLevels =
    {
        new[] { "KeypointCutscene WhaleJumpCutscene", "ParticleSystem:hebing_effect/1/Particle System;hebing_effect/1/Particle System (2);"
            + "hebing_effect/1/Particle System (3);hebing_effect/1/1;hebing_effect/1/1 (1);hebing_effect/1/2;hebing_effect/1/ring02 (1);"
            + "hebing_effect/1/ring02 (2);hebing_effect/1/ring02 (3)" },
        new[] { "JiguanFallCutscene Cutscene FallCutscene", "ParticleSystem:hebing/jiguan/ring;hebing/jiguan/saoguang;hebing/jiguan/lz;"
            + "hebing/jiguan/ci;hebing/jiguan/gaoliang" },
        new[] { "BlueBoyCutscene RedGirlCutscene Photo1Cutscene RainCutscene CandlelightStopCutscene CandlelightSound Photo2Cutscene "
            + "RainStopCutscene Photo3Cutscene Photo4Cutscene" },
        new[] { "SunShineEffectCutscene SceneEnviromentCutscene taiyangxiaoshiCutscene yangguangCutscene taiyangStartCutscene TreeCutscene",
            "Animator:taiyang_effect_start/1;shuiliu_effect/1;taiyang_effect_end/1", "WaterEffectHandler:shuiliu_effect/1",
            "ParticleSystem:tree_grow/tree_grow/leaf", "MeshRenderer:shuiliu_effect/water", "WaterFadeRadius:shuiliu_effect/water" },
        new[] { "IntoTheClassCutscene LittleGirlCutscene LittleGirlWalkToIdleCutscene LittleGirlIdleCutscene LittleGirlCutscene1 "
            + "LittleGirlIdleCutscene2 LittleGirlCutscene2 LittleGirlIdleCutscene3 HeartDoorCutscene HeartCutscene TouchHeartCutscene "
            + "cube_01_merge_fall cube_02_merge cube_02_fall LittleGirlShockCutscene LittleGirlDoubtCutscene",
            "SecretPower:cube_02", "LittleGirlCutsceneController:LittleGirl" },
        new[] { "GlobeCutscene PaintingCutscene ShieldCutscene ChairDieCutscene MaceDieCutscene wutai_1Cutscene SaluteCutscene" },
        new[] { "candlelightCutscene apple_starCutscene stone_blinkCutscene StoneExplosionCutscene BookCutscene houseCutscene "
            + "scene_07_004Cutscene scene_07_002Cutscene goddess_showCutscene", ":stone_blink;scene_07_005" },
        new[] { "Sand1Cutscene Sand1StopCutscene Sand2Cutscene Sand2StopCutscene Sand3Cutscene Sand3StopCutscene LiquidPath1Cutscene "
            + "LiquidPath2Cutscene LiquidPath3Cutscene Star1Cutscene Star2Cutscene Star3Cutscene Star4Cutscene Star5Cutscene "
            + "Star6Cutscene HeartCutscene" },
        new[] { "001Cutscene 002Cutscene 004Cutscene 005Cutscene 006Cutscene 0050061Cutscene 0050062Cutscene SunShineCutscene" },
        new[] { "BonFireStartCutscene ChessboardDieCutscene MirrorDieCutscene LuteDieCutscene PaintingDieCutscene PhotoFireCutscene "
            + "ManLaughCutscene scene_10_003Cutscene scene_10_004Cutscene scene_10_005Cutscene scene_10_003StopCutscene "
            + "scene_10_004StopCutscene scene_10_005StopCutscene" },
        new[] { "EnvironmentCutscene BottomLayerComplete MiddleLayerComplete1 MiddleLayerComplete2 TopLayerPre TopLayerComplete "
            + "EndCut_Loop EndCut1_TowerDown EndCut2_Heart" },
        new[] { "ArchitectureUpCutscene LittleIdleCutscene 007floatCutscene 10001Cutscene1 10001Cutscene2 10001Cutscene3 "
            + "HeartCompleteCutscene 10001Cutscene4 TurnedCutscene 10006Cutscene1 10006Cutscene2" },
    };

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
        // The SDK answers in every scene, a level's purchase too: its callback object, made once in
        // the first scene, is kept across loads.
        Add<BrivoRix.Unity3d.SdkU3dCallbackMessage>("RObj").gameObject.AddComponent<DontDestroyOnLoad>();
        Add<EngineEvents>("EngineEvents");
    }

    // What every scene after the title holds: the AR session's managers (and the easter egg of
    // walking away), the sky (base and DLC), the lens dirt, the old item panel's canvas, the trigger
    // button's click cutscene and the text the scan and the AR notices write to.
    static void BuildRig()
    {
        Add<ARManager>("ARManager");
        Add<UnityARCameraManager>("UnityARCameraManager")._easterEgg = Inactive("EasterEgg");
        Add<SkyboxController>("Skybox").skyboxes = new[] { new Material(Shader.Find("Skybox/Base")), new Material(Shader.Find("Skybox/Dlc")) };
        Add<DirtlensManager>("Dirtlens").dirtMaterial = new Material(Shader.Find("Custom/Dirtlens"));
        ItemPanel();
        Add<Cutscene>("TriggerClick");
        Add<Text>("showText");
    }

    // A base level: the rig, root (SceneData) with root/level_NN holding the key points of the
    // level's steps, its mechanisms in a row (their state cutscenes from the mechanism table) and
    // the parts listed in BaseLevels, then the level's cutscenes.
    static void BuildLevel(int level)
    {
        BuildRig();
        Transform content = Obj("root/level_" + level.ToString("00")).transform;
        content.parent.gameObject.AddComponent<SceneData>();
        List<string> cutscenes = new List<string>(BaseLevels[level - 1][0].Split(' '));
        foreach (Dictionary<string, string> step in Table("NewLevelProcessInfo", level))
            foreach (string key in new[] { "A", "B", "C" })
                Obj("newKeyObj" + key + step["stepId"], content);
        List<int> mechanisms = new List<int>();
        GameManager.LuaTableToList(Table("LevelInfo", level)[0]["mechanisms"], mechanisms);
        TapTargets(mechanisms, content);
        foreach (int id in mechanisms)
        {
            Dictionary<string, string> states = Table("MechanismInfo", id)[0];
            for (int state = 1; state <= 4; state++)
                cutscenes.Add(states["state" + state + "Cut"]);
        }
        for (int i = 1; i < BaseLevels[level - 1].Length; i++)
            Part(BaseLevels[level - 1][i], content);
        foreach (string name in cutscenes)
            if (name.Length > 0) Add<Cutscene>(name);
        LevelEffects(level, content);
    }

    // The level's mechanisms stand in a row: tap targets named mechanism<id>.
    static void TapTargets(List<int> mechanisms, Transform content)
    {
        for (int i = 0; i < mechanisms.Count; i++)
        {
            GameObject mechanism = Obj("mechanism" + mechanisms[i], content);
            mechanism.transform.localPosition = new Vector3(-0.3f + 0.1f * i, 0.05f, 0f);
            mechanism.AddComponent<SphereCollider>().radius = 0.04f;
            ClickTargetObject target = mechanism.AddComponent<ClickTargetObject>();
            target.type = ClickTargetObject.ClickTargetType.MmechanismObj;
            target.id = mechanisms[i];
        }
    }

    // "Component:path;path..." below content: the component at each path (Paths), plain objects
    // for an empty name. Returns the last component added.
    static Component Part(string part, Transform content)
    {
        string[] words = part.Split(':');
        Component added = null;
        foreach (string path in Paths(words[1]))
        {
            GameObject go = Obj(path, content);
            if (words[0].Length > 0) added = go.AddComponent(Type.GetType("UnityEngine." + words[0] + ", Stubs") ?? Type.GetType(words[0] + ", Assembly-CSharp"));
        }
        return added;
    }

    // The game's CSV tables, each read once, as GameManager reads them.
    static readonly Dictionary<string, Dictionary<int, List<Dictionary<string, string>>>> _tables =
        new Dictionary<string, Dictionary<int, List<Dictionary<string, string>>>>();

    // A level's rows of one of the game's CSV tables.
    static List<Dictionary<string, string>> Table(string name, int id)
    {
        Dictionary<int, List<Dictionary<string, string>>> rows;
        if (!_tables.TryGetValue(name, out rows))
        {
            _tables[name] = rows = new Dictionary<int, List<Dictionary<string, string>>>();
            GameManager.DecodeCSV(GameManager.LoadCSV(Application.streamingAssetsPath + "/" + name + ".csv"), rows);
        }
        return rows.ContainsKey(id) ? rows[id] : new List<Dictionary<string, string>>();
    }

    static void BuildHome()
    {
        // The AR camera, kept across scene loads with its session (CameraController, ArInstance).
        GameObject camera = Obj("Main Camera_ARkit");
        camera.AddComponent<Camera>().tag = "MainCamera";
        camera.AddComponent<CameraController>()._cameraGroup = camera;
        camera.AddComponent<ArInstance>();
        // Its image effects: the menus' blur (on while a menu is open), the twirl and the vortex.
        DofNoDepth blur = camera.AddComponent<DofNoDepth>();
        blur.fastBloomShader = Shader.Find("MiniCustom/DofNoDepth");
        blur.enabled = false;
        camera.AddComponent<Twirl>().shader = Shader.Find("Hidden/Twirl");
        camera.AddComponent<Vortex>().shader = Shader.Find("Hidden/Vortex");
        camera.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
        // The scene loader, kept across loads as the camera: the levels are placed where the map
        // was placed, until going back to the map resets it.
        GameObject arkit = Obj("ARManager ARkit");
        arkit.AddComponent<SceneLoader>();
        arkit.AddComponent<DontDestroyOnLoad>();
        BuildRig();
        foreach (string name in new[] { "showTextCS", "Cutscene", "DLCStartCutscene", "MapButterfly10Cutscene", "MapButterfly11Cutscene",
            "PurchaseButtonNotice", "PBPurchaseButtonClick", "UserCenterButtonClick", "UserLiscenceButtonClick" })
            Add<Cutscene>(name);
        for (int i = 1; i <= 12; i++)
            Add<Cutscene>("Level" + i + "Cutscene");
        for (int i = 201; i <= 211; i++)
        {
            Add<Cutscene>("Level" + i + "Cutscene");
            Add<Cutscene>("Level" + i + "Shake");
        }

        GameManager game = Add<GameManager>("GameManager");
        game.enableListBtn = game.enableHelpBtn = game.enableTriggerBtn = true;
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
        game.normFont = new Font { name = "normFont" };
        game.thaiFont = new Font { name = "thaiFont" };
        game.russianFont = new Font { name = "russianFont" };
        game.normalHolokitUIPrefab = HoloUIPrefab();
        game.gazeCursorPrefab = Engine.NewPrefab("GazeCursor");
        game.userAgreementPrefab = Engine.NewPrefab("UserAgreement");
        UserAgreementManager agreement = game.userAgreementPrefab.AddComponent<UserAgreementManager>();
        Wired("Agree", game.userAgreementPrefab.transform, agreement.onAgreeClick);
        Wired("Disagree", game.userAgreementPrefab.transform, agreement.onDisagreeClick);
        game.loadSubtitlePrefab = SubtitlePrefab("LoadSubtitle", 4, "Title/ChapterText", "Title/StageName");
        game.endSubtitlePrefab = SubtitlePrefab("EndSubtitle", 6);
        game.triggerUIPrefab = ProgressBarPrefab();

        NewGameManager newGame = Add<NewGameManager>("NewGameManager");
        newGame.sceneList = DlcSceneList();
        newGame.fogObject = Obj("Fog", newGame.transform);
        newGame.CESUIPrefab = CesUIPrefab();
        Add<NewStepManager>("NewStepManager");
        Add<NewKeyPointManager>("NewKeyPointManager");
        Add<NewMechanismManager>("NewMechanismManager");
        NewUIManager ui = Add<NewUIManager>("NewUIManager");
        Panels.Fill(ui);
        ui.HomeUIPrefab = game.normalHomeUIPrefab;
        Add<SaveLoadManager>("SaveLoadManager");
        Add<MiniAncor>("MiniAncor");
        ClickManager click = Add<ClickManager>("ClickManager");
        click._clickEffect1 = Engine.NewPrefab("ClickEffect");
        HoloKitCursor cursor = Add<HoloKitCursor>("HoloKitCursor");
        cursor.Point = Obj("Point", cursor.transform);
        cursor.Frame = Obj("Frame", cursor.transform);
        cursor._frame = cursor.Frame.transform;
        CollectManager collect = Add<CollectManager>("CollectManager");
        collect.itemPrefab = Engine.NewPrefab("CollectItem");
        collect.itemPrefab.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.05f);
        Obj("Story_Item_Loop_Effect", collect.itemPrefab.transform);
        Inactive("Story_Item_Collected_Effect", collect.itemPrefab.transform);
        Add<MusicManager>("MusicManager").gameObject.AddComponent<AudioSource>();
        LoginManager login = Add<LoginManager>("LoginManager");
        login.BgMask = Add<Image>("BgMask", login.transform);
        Add<PurchaseManager>("PurchaseManager");
        Add<PreGameActiveProc>("PreGameActiveProc");
        Add<MistState>("ui_animafog").gameObject.AddComponent<Animator>();
        Add<LevelSelectEvent>("LevelSelectEvent")._fadeInMask = Add<Image>("FadeInMask", Obj("LevelSelectEvent").transform);
        // The debug overlay, showing what a caller passes to UiLog.Log.
        Add<UiLog>("UiLog").txt = Add<Text>("UiLog/Text");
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
        dissolve.StartOffset = -1f;
        dissolve.EndOffset = 1f;
        dissolve.Speed = 2f;
        LevelItems(map._levelItems, map._board.transform, 12);
        LevelItems(map._dlcLevelItems, map._dlcMap.transform, 11);
        PlanePrefabs(map);
        map.UserCenterUI = Engine.NewPrefab("UserCenterUI");
        UserCenterButton userCenter = map.UserCenterUI.AddComponent<UserCenterButton>();
        typeof(UserCenterButton).GetField("_redSpot", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(userCenter, Obj("RedSpot", map.UserCenterUI.transform));
        Engine.Wire(map.UserCenterUI.AddComponent<Button>(), userCenter.OnPressed);
        // The licence button and its panel, closed by a tap on its mask.
        UsrLiscenceUI licence = Add<UsrLiscenceUI>("UserLiscenseButton");
        Engine.Wire(licence.gameObject.AddComponent<Button>(), licence.OnBtnPress);
        licence.UserLiscenseUI = Inactive("UserLiscensePanel");
        Wired("Mask", licence.UserLiscenseUI.transform, licence.OnMaskPress);
        map.UserLiscenseUI = licence.gameObject;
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

    // The home UI: the Home button, its scan text and frame, and the base/DLC switch (either button
    // presses it).
    static GameObject HomeUIPrefab()
    {
        GameObject ui = Engine.NewPrefab("HomeUI");
        HomeButton home = ui.AddComponent<HomeButton>();
        home._chixuEffect = Obj("chixuEffect", ui.transform);
        home._dianjiEffect = Obj("dianjiEffect", ui.transform);
        home.HealthyText = Add<Text>("HealthyText", ui.transform);
        // The scan frame, a canvas element with a mesh of its own.
        Add<CanvasRenderer>("ScanFrame", ui.transform);
        Add<CanvasMash>("ScanFrame", ui.transform)._mesh = new Mesh();
        home._fadeDuration = 1f;
        Lv100Switcher switcher = ui.AddComponent<Lv100Switcher>();
        switcher.SwitchRoot = Inactive("Switch", ui.transform);
        switcher.SwitchBtnBase = Add<Image>("BaseBtn", switcher.SwitchRoot.transform).gameObject;
        switcher.SwitchBtnDlc = Add<Image>("DlcBtn", switcher.SwitchRoot.transform).gameObject;
        Engine.Wire(switcher.SwitchBtnBase.AddComponent<Button>(), switcher.OnPress);
        Engine.Wire(switcher.SwitchBtnDlc.AddComponent<Button>(), switcher.OnPress);
        switcher.BaseToDlcBtnEF = Obj("BaseToDlcBtnEF", switcher.SwitchRoot.transform);
        switcher.DlcToBaseBtnEF = Obj("DlcToBaseBtnEF", switcher.SwitchRoot.transform);
        switcher.NoticeRedSpot = Obj("NoticeRedSpot", switcher.SwitchRoot.transform);
        switcher.SwitchNotiText = Add<Text>("NotiText", switcher.SwitchRoot.transform);
        return ui;
    }

    // The trigger button's effects (fields TriggerUIManager and NewTriggerUIManager share): the
    // full glow, the click, the fill (its two halves drawn) and the full notice, off at first.
    static void TriggerEffects(MonoBehaviour trigger, Transform root)
    {
        Transform button = Obj("mainUI/triggerBtn", root).transform;
        Add<MeshRenderer>("Effect_button_tianchong/p1", button);
        Add<MeshRenderer>("Effect_button_tianchong/p2", button);
        Inactive("Effect_full_notify", button);
        foreach (string field in new[] { "_effect_full_during=Effect_button_tianchong_end", "_effect_dianji=Effect_button_tianchong_dianji",
            "_effect_tianchong=Effect_button_tianchong", "_effect_tianchong_p1=Effect_button_tianchong/p1",
            "_effect_tianchong_p2=Effect_button_tianchong/p2", "_effect_full_notify=Effect_full_notify" })
            Set(trigger, field, button);
    }

    // The credits after the last level: its clip's end calls onStaffScrollCallback.
    static void StaffUI(Transform root)
    {
        Canvas staff = Add<Canvas>("NewStaffUI", root);
        staff.enabled = false;
        staff.gameObject.AddComponent<Animator>();
        staff.gameObject.AddComponent<StaffUIManager>();
        Add<Text>("ToBeContinued", staff.transform);
    }

    // A level's captions: SubtitleManager with its clips (Animator) and one Text a line under
    // Texts (Text0 ...), plus the title texts of the load captions; each Text shaped in Arabic.
    static GameObject SubtitlePrefab(string name, int lines, params string[] titles)
    {
        GameObject prefab = Engine.NewPrefab(name);
        prefab.AddComponent<SubtitleManager>();
        prefab.AddComponent<Animator>();
        for (int i = 0; i < lines; i++) Label("Texts/Text" + i, prefab.transform).gameObject.SetActive(false);
        foreach (string title in titles) Label(title, prefab.transform);
        return prefab;
    }

    // The key point's bar in headset mode (one per step, placed at its trigger position), a logo
    // facing the camera.
    static GameObject ProgressBarPrefab()
    {
        GameObject prefab = Engine.NewPrefab("ProgressBar");
        ProgressBar bar = prefab.AddComponent<ProgressBar>();
        bar._waveLine = Add<MeshRenderer>("WaveLine", prefab.transform).gameObject;
        bar._blueWater = Add<MeshRenderer>("BlueWater", prefab.transform).gameObject;
        bar._background = Add<MeshRenderer>("Background", prefab.transform).gameObject;
        bar._FullEffect = Obj("FullEffect", prefab.transform);
        bar._ClickEffect = Obj("ClickEffect", prefab.transform);
        bar._fadeTime = 0.5f;
        prefab.AddComponent<TopLogo>()._stdScale = Vector3.one;
        return prefab;
    }
}

/// <summary>The engine's calls into the game that an animation's events would make: the title's
/// logo, the map's board show, the call at the end of each clip an animator plays (on the
/// animator's object), and the messages of the cutscenes' event tracks. Kept across scene loads,
/// as the engine is.</summary>
public class EngineEvents : MonoBehaviour
{
    const float LogoClipLength = 2f;
    const float ClipLength = 1f;
    // The state played -> the method its clip's last event calls ("Appear0" ... as "Appear").
    static readonly Dictionary<string, string> ClipEnds = new Dictionary<string, string>
    {
        { "appear", "onFinishPlayAppear" }, { "disappear", "onFinishPlayDispear" }, { "BackAppear", "onFinishPlayBackAppear" },
        { "Appear", "onFinishPlayAppear" }, { "Dispear", "onFinishPlayDispear" }, { "StaffPanelAppear", "onStaffScrollCallback" },
        { "liushui_a_1", "onFinishWaterEffect" }, { "ScreenCapture", "AfterScreenCapture" },
    };
    // The cutscenes' event tracks, "cutscene seconds message [argument]": the message goes up from
    // the cutscene's object (to the DLC level's manager above it) when a play passes that time.
    static readonly string[] CutsceneEvents =
    {
        "carp_Cutscene 1 EnableFlag", "carp_Cutscene 5 StopCarpCutscene", "SunActivateCutscene 0 SetSunFlag true",
        "MoonActivateCutscene 0 SetMoonFlag true", "HeroineIdleCutscene 0 ActivateMechanism", "MasterCutscene 1 PlayCutsceneEvent",
        "ToOutHole1 0 MoveBallToOutHole 0", "ToOutHole2 0 MoveBallToOutHole 1", "ToOutHole3 0 MoveBallToOutHole 2", "ToOutHole4 0 MoveBallToOutHole 3",
        "FromOutHole1 0 MoveBallFromOutHole 0", "FromOutHole2 0 MoveBallFromOutHole 1", "FromOutHole3 0 MoveBallFromOutHole 2",
        "FromOutHole4 0 MoveBallFromOutHole 3",
    };
    readonly Dictionary<string, float> _eventTimes = new Dictionary<string, float>();
    // Those cutscenes in the scene loaded last, looked up once.
    readonly Dictionary<string, Cutscene> _eventCutscenes = new Dictionary<string, Cutscene>();
    readonly Dictionary<Animator, KeyValuePair<string, float>> _clips = new Dictionary<Animator, KeyValuePair<string, float>>();
    float _started;
    bool _boardShown;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += (scene, mode) => _eventCutscenes.Clear();
        Engine.AnimatorPlayed += (animator, state) =>
        {
            string method;
            _clips.Remove(animator);
            if (ClipEnds.TryGetValue(state, out method) || ClipEnds.TryGetValue(state.TrimEnd("0123456789".ToCharArray()), out method))
                _clips[animator] = new KeyValuePair<string, float>(method, Time.time + ClipLength);
        };
    }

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
        BoardshowScript board = FindObjectOfType<BoardshowScript>();
        bool showing = board != null && (Playing("Cutscene") || Playing("DLCStartCutscene"));
        if (showing && !_boardShown) board.ShowLevelSelectItems();
        _boardShown = showing;
    }

    // As the animators update, after the scripts' Update.
    void LateUpdate()
    {
        foreach (KeyValuePair<Animator, KeyValuePair<string, float>> clip in new List<KeyValuePair<Animator, KeyValuePair<string, float>>>(_clips))
        {
            if (Time.time < clip.Value.Value) continue;
            _clips.Remove(clip.Key);
            if (clip.Key != null && clip.Key.isActiveAndEnabled) clip.Key.gameObject.SendMessage(clip.Value.Key);
        }
        foreach (string line in CutsceneEvents)
        {
            string[] words = line.Split(' ');
            Cutscene cutscene;
            if (!_eventCutscenes.TryGetValue(words[0], out cutscene))
            {
                GameObject go = GameObject.Find(words[0]);
                _eventCutscenes[words[0]] = cutscene = go == null ? null : go.GetComponent<Cutscene>();
            }
            float at = float.Parse(words[1], CultureInfo.InvariantCulture), last;
            float now = cutscene != null && cutscene.isActive ? cutscene.currentTime : -1f;
            if (!_eventTimes.TryGetValue(line, out last) || now < last) last = -1f;
            _eventTimes[line] = now;
            if (last < at && at <= now) cutscene.SendMessageUpwards(words[2], words.Length < 4 ? null : words[3] == "true" ? (object)true : int.Parse(words[3]));
        }
    }

    static bool Playing(string cutscene)
    {
        GameObject go = GameObject.Find(cutscene);
        return go != null && go.GetComponent<Cutscene>().isActive;
    }
}
