// The DLC's scenes, as Unity's scene files would hold them: one per DLC level, registered after the
// home scene and listed in NewGameManager.sceneList (the home scene at 0, DLC level n at n); their
// in-level UI is in Menus.cs. A level's steps, key points, mechanisms and collect items come from
// its rows in the BinData tables (level id 200 + n); the rest is its short list below.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Slate;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    // Each DLC level: its manager; the cutscenes it plays besides its mechanisms' (split at ';', as
    // two names hold spaces; "name=seconds [WrapMode]" for the clips a player acts during); then its
    // inspector below root/level_2NN: "Component:path;path..." adds a part, "field=value" (Set) sets
    // a field of the component named last, the manager first. Names and paths take {a,b} (Paths).
    static readonly string[][] DlcLevels =
    {
        new[] { "ThreeLevelManager", "{First,Second,Third}ProcessCutscene;LightSpot1IdleCutscene;TowerRiseDropCutscene",
            "DLevel01FaceToCamera:Tower" },
        new[] { "DesertLevelManager", "LeftClickCutscene;RightClickCutscene;BreathCutscene;DoorFinishCutscene;DoorMoveCutscene{1,2};"
            + "GirIdlelCutscene{,2};GirlWalkCutscene{1,2}New;TwoSecondCutscene;FireAudioCutscene;FireCutscene{1,2};FireCutscene2 (1);FinalCutscene",
            "mechAttachedObjs=Puzzle/Piece{1,2,3,4,5}", "mechAttachedStates=3,4,5,1,2", "mechAttachedTargets=2,5,3,4,1",
            "DLevel02PuzzleDissolve:Puzzle", "_mat=" },
        new[] { "MoonLevelManager", "MiddleLayerComplete;BottomLayerComplete;HeroinePuzzledCutscene;ClearCutscene", "DLevel03TreeColor:Trees" },
        new[] { "DragonLevelManager", "Stick_Fragment_Connect;Stone_Dragon_Connect;{To,From}OutHole{1,2,3,4}=1;ClearCutscene",
            "outside=Red,None,None,None", "inside=Green,None,Yellow,Blue", "outsideObjs=Ring/Out{1,2,3,4}",
            "insideObjs=Ring/{Green,Red,Yellow,Blue}Hole", ":Ring/{Out1,Out2,Out3,Out4,GreenHole,RedHole,YellowHole,BlueHole}/{Red,Yellow,Blue,Green}" },
        new[] { "HillLevelManager", "10005_Cutscene;HeroinePuzzledCutscene{,2};FirstMahjongCutscene;SecondMahjong{Activate,Connect};ClearCutscene",
            "DLevel05ColorChange:Hills" },
        new[] { "LakeLevelManager", "{Mast,RoofChip}FinishCutscene;BottomChipFinishCutscene ;carp_Cutscene=6 Loop;CarpCircleFinishCutscene;"
            + "ship_Cutscene;Mech20651Cut2=4", "environmentAudio=", "DLevel06CamFollow:Water", "Bubble=Bubble" },
        new[] { "DanceLevelManager", "Compositionl{BFI,CSLM,QSL}Cutscene;StoneClick{,End}Cutscene{1,2,3,4};StoneExchangeFlashCutscene{12,13,24,34}=1",
            "mechAttachedObjs=Stones/Stone{1,2,3,4}", "mechAttachedStates=1,2,3,4", "mechAttachedTargets=2,1,3,4" },
        new[] { "ShineLevelManager", "HeroineLandCutscene;HeroinePuzzledCutscene{1,2,3};{Bridge,Heroine,Lantern,Screen}Cutscene;"
            + "{Sun,Moon}ActivateCutscene=1;ClearCutscene", "mechs=20851,20852,20853", "audioSrc=", "MeshRenderer:Bridge", "DLevel8BridgeDissolve:Bridge" },
        new[] { "HomeLevelManager", "MasterCutscene=2", "Dlevel9LaternDissolve:Lanterns", "DLevel9RoadDiassolve:Road", "DissolveMr=Road" },
        new[] { "DreamLevelManager", "EnvironmentCutscene;StartCutsceneNew{1,2};{Middle,End,HeroineIdle,Clear}Cutscene",
            "mechs=21051,21052,21053", "DLevel10PostProc:PostProc" },
        new[] { "RainLevelManager", "Column{FlowerFlash,Complete,SunDisappear,Sunappear}Cutscene;PavilionRoofCompleteCutscene;"
            + "TriangleColumn{Rise,Soar,Fall}Cutscene;SunRiseCutscene", "mechs=21153,21154,21155", "collectIndex=2,2,2", "environmentAudio=" },
    };

    static string DlcScene(int n)
    {
        return "Res/Level/level_" + (200 + n) + "/level" + (200 + n);
    }

    static void RegisterDlc()
    {
        for (int level = 1; level <= DlcLevels.Length; level++)
        {
            int n = level;
            SceneManager.AddToBuild(DlcScene(n), () => BuildDlcLevel(n));
        }
    }

    // NewGameManager.sceneList: the home scene, then DLC level n at index n.
    static List<string> DlcSceneList()
    {
        List<string> scenes = new List<string> { Home };
        for (int n = 1; n <= DlcLevels.Length; n++) scenes.Add(DlcScene(n));
        return scenes;
    }

    // A DLC level: the rig, root (SceneData) with root/level_2NN holding the level's manager (its
    // key points and collect items are placed below it), its mechanisms' tap targets, its parts and
    // the cutscenes it plays, kept below the manager so that their events reach it.
    static void BuildDlcLevel(int n)
    {
        string[] level = DlcLevels[n - 1];
        BuildRig();
        Transform content = Obj("root/level_" + (200 + n)).transform;
        content.parent.gameObject.AddComponent<SceneData>();
        NewLevelManager manager = (NewLevelManager)content.gameObject.AddComponent(Type.GetType(level[0] + ", Assembly-CSharp"));
        manager.levelId = 200 + n;
        manager.levelKeyPointRoot = content.gameObject;
        List<int> mechanisms = GameData.Level_Data.GetData(200 + n).mechanisms;
        TapTargets(mechanisms, content);
        foreach (int id in mechanisms)
            foreach (string name in GameData.Mechanism_Data.GetData(id).stateCut) Clip(name, content);
        foreach (string clip in level[1].Split(';')) Clip(clip, content);
        Component component = manager;
        for (int i = 2; i < level.Length; i++)
        {
            if (level[i].Contains("=")) Set(component, level[i], content);
            else component = Part(level[i], content);
        }
    }

    // Blank cutscenes of those names (Paths); "=seconds [WrapMode]" gives them a length.
    static void Clip(string clip, Transform parent)
    {
        string[] words = clip.Split('=');
        foreach (string name in Paths(words[0]))
        {
            GameObject go = Obj(name, parent);
            Cutscene cutscene = go.GetComponent<Cutscene>() ?? go.AddComponent<Cutscene>();
            if (words.Length < 2) continue;
            string[] length = words[1].Split(' ');
            cutscene.length = float.Parse(length[0], CultureInfo.InvariantCulture);
            if (length.Length > 1) cutscene.defaultWrapMode = (Cutscene.WrapMode)Enum.Parse(typeof(Cutscene.WrapMode), length[1]);
        }
    }

    // "field=value" into a component's field, as the inspector holds it: numbers and enums split at
    // ',', objects by their paths below content (Paths), a component found or added at its path
    // (no path: on the component's own object), a blank material.
    static void Set(Component component, string field, Transform content)
    {
        string[] words = field.Split('=');
        System.Reflection.FieldInfo info = component.GetType().GetField(words[0]);
        Type type = info.FieldType;
        object value;
        if (type == typeof(Material)) value = new Material((Shader)null);
        else if (type == typeof(GameObject)) value = Obj(words[1], content);
        else if (type == typeof(List<GameObject>)) value = Paths(words[1]).ConvertAll(path => Obj(path, content));
        else if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = words[1].Length == 0 ? component.gameObject : Obj(words[1], content);
            value = go.GetComponent(type) ?? go.AddComponent(type);
        }
        else
        {
            Type item = type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(type);
            foreach (string v in words[1].Split(','))
                list.Add(item.IsEnum ? Enum.Parse(item, v) : Convert.ChangeType(v, item, CultureInfo.InvariantCulture));
            value = list;
        }
        info.SetValue(component, value);
    }

    // The names in a list split at ';', each {a,b} giving one name for each choice in turn:
    // "Hole{1,2}/{A,B}" is Hole1/A, Hole1/B, Hole2/A, Hole2/B.
    static List<string> Paths(string list)
    {
        List<string> paths = new List<string>();
        foreach (string path in list.Split(';'))
        {
            int open = path.IndexOf('{'), close = path.IndexOf('}');
            if (open < 0)
            {
                paths.Add(path);
                continue;
            }
            foreach (string choice in path.Substring(open + 1, close - open - 1).Split(','))
                paths.AddRange(Paths(path.Substring(0, open) + choice + path.Substring(close + 1)));
        }
        return paths;
    }
}
