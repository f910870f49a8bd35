// Shared test set-up: each test starts from a fresh, empty world of the engine stand-in with its
// own data folder and reads the shipped StreamingAssets; a test fails when the game logs an
// exception. Tests run one at a time: the stand-in is one static world.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();
    // The player's input in the host's forms (Player), applied before each frame.
    protected Player Player = new Player();
    protected HomeButton Home;
    readonly List<string> _exceptions = new List<string>();

    protected static readonly string StreamingAssets = FindStreamingAssets();

    protected World()
    {
        Restart();
    }

    // The game's static fields that start out null, a number, a flag or a string, as a new
    // process has them (singletons, "coming back from a level" flags ...).
    static readonly List<KeyValuePair<FieldInfo, object>> _statics = new List<KeyValuePair<FieldInfo, object>>();

    static World()
    {
        Engine.Reset(Path.GetTempPath(), StreamingAssets);
        foreach (Type t in typeof(GameManager).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                object v = f.GetValue(null);
                if (v == null || v is string || f.FieldType.IsPrimitive || f.FieldType.IsEnum)
                    _statics.Add(new KeyValuePair<FieldInfo, object>(f, v));
            }
        }
    }

    // A new run of the game on the same data folder.
    protected void Restart()
    {
        foreach (KeyValuePair<FieldInfo, object> s in _statics) s.Key.SetValue(null, s.Value);
        Engine.Reset(DataPath, StreamingAssets);
        Player = new Player();
        Application.logMessageReceived += (condition, stack, type) =>
        {
            Log.Add(condition);
            if (type == LogType.Exception) _exceptions.Add(condition + "\n" + stack);
        };
    }

    protected void Frames(int count, float deltaTime = 1f / 30f)
    {
        for (int i = 0; i < count; i++) Step(deltaTime);
    }

    // Runs frames until the condition holds; fails past the given count.
    protected void Until(Func<bool> condition, int maxFrames = 900)
    {
        for (int i = 0; i < maxFrames && !condition(); i++) Step(1f / 30f);
        Assert.True(condition(), "condition not met in " + maxFrames + " frames");
    }

    void Step(float deltaTime)
    {
        Player.BeforeFrame();
        Engine.Step(deltaTime);
    }

    protected static bool Playing(string cutscene)
    {
        return GameObject.Find(cutscene).GetComponent<Slate.Cutscene>().isActive;
    }

    // The host's launch up to the home scene.
    protected void Launch()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Until(() => (Home = UnityEngine.Object.FindObjectOfType<HomeButton>()) != null);
        Assert.Equal(Scenes.Home, SceneManager.GetActiveScene().name);
    }

    // The scan finds the stand-in's plane, the player taps Home, the map's intro plays.
    protected LevelSelectManager ToMap()
    {
        Launch();
        Until(() => Home._chixuEffect.activeSelf);
        Home.HomePress();
        Lv100Switcher switcher = Home.GetComponent<Lv100Switcher>();
        Until(() => switcher.SwitchRoot.activeSelf);
        return LevelSelectManager.Instance;
    }

    // The base levels as a player plays them, in the host's input forms.
    const string TriggerButton = "button UI(Clone)/mainUI/triggerBtn";

    protected static string Level(int id)
    {
        return "Res/Level/level_" + id.ToString("00") + "/level" + id.ToString("00");
    }

    // The camera at position, looking at target, as a pose line.
    protected void Pose(Vector3 position, Vector3 target)
    {
        Vector3 angles = Quaternion.LookRotation(target - position).eulerAngles;
        Player.Add(string.Format(CultureInfo.InvariantCulture, "pose {0} {1} {2} {3} {4} {5}",
            position.x, position.y, position.z, angles.x, angles.y, angles.z));
    }

    // Looks at the object and taps the screen's centre: from where the camera stands, or from
    // that offset to the object.
    protected void Tap(string path, Vector3 offset = default(Vector3))
    {
        Until(() => GameObject.Find(path) != null);
        Vector3 target = GameObject.Find(path).transform.position;
        Pose(offset == Vector3.zero ? Camera.main.transform.position : target + offset, target);
        Player.Add("tap 960 540");
        Frames(3);
    }

    // Stands on step id's axis behind its key point, looking at it, and presses the trigger once
    // the meter is full.
    protected void Trigger(int level, int id)
    {
        string content = "root/level_" + level.ToString("00") + "/newKeyObj";
        Vector3 a = GameObject.Find(content + "A" + id).transform.position;
        Vector3 b = GameObject.Find(content + "B" + id).transform.position;
        Pose(a + (b - a) * 0.8f, a);
        Until(() => GameManager.instance.UIObj.transform.Find("mainUI/triggerBtn/Effect_full_notify").gameObject.activeSelf);
        Player.Add(TriggerButton);
        Frames(3);
    }

    // From the map with the levels before it cleared: a tap on the level enters it, its captions
    // play and the fog clears.
    protected void Enter(int level)
    {
        SaveLoadManager.Instance.RecLevel.Save(level - 1);
        ToMap();
        Player.Add("pose 0 0 0 0 0 0");
        Tap("root/level_100/base/board/LevelItem" + level);
        Player.Add("pose 0 0 0 0 0 0");
        Until(() => SceneManager.GetActiveScene().name == Level(level));
        Until(() => GameManager.instance.gameState == GameManager.GameState.STARTING_LEVEL);
        Assert.Equal(level, GameManager.instance.curLevel);
    }

    protected static string DlcLevel(int n)
    {
        return "Res/Level/level_" + (200 + n) + "/level" + (200 + n);
    }

    // From the map, with the levels before it cleared and the map switched to the DLC, a tap on
    // DLC level n enters it; from 3 on the tap opens the store dialog, whose restore enters it.
    protected void EnterDlc(int n)
    {
        SaveLoadManager.Instance.DlcRecLevel.Save(n < 10 ? n : n - 3);
        ToMap();
        Player.Add("button HomeUI(Clone)/Switch/BaseBtn");
        Player.Add("wait 3");
        Player.Add("button UI_PURCHASE_NOTIFY/Panel");
        Until(() => LevelSelectManager.Instance.SelectLvMode == 1 && GameObject.Find("UI_PURCHASE_NOTIFY") == null);
        Player.Add("pose 0 0 0 0 0 0");
        Tap("root/level_100/dlc/dlcMap/LevelItem" + n);
        Player.Add("pose 0 0 0 0 0 0");
        if (n >= 3)
        {
            Until(() => GameObject.Find("UI_PURCHASE_STORE_DETERMINE") != null);
            Player.Add("button UI_PURCHASE_STORE_DETERMINE/Confirm");
            Until(() => GameObject.Find("UI_PURCHASE_MENU") != null && GameObject.Find("UI_PURCHASE_MENU").GetComponent<Canvas>().enabled);
            Player.Add("button UI_PURCHASE_MENU/Recover");
        }
        Until(() => SceneManager.GetActiveScene().name == DlcLevel(n));
    }

    public virtual void Dispose()
    {
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        Assert.True(_exceptions.Count == 0, string.Join("\n", _exceptions));
    }

    static string FindStreamingAssets()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj"))) dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "StreamingAssets");
    }
}
