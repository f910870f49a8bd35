// Job 4: the base levels, played from the map as a player plays them, in the host's input forms:
// the device's pose, taps on level selectors and mechanisms, the trigger button.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : World
{
    const string TriggerButton = "button UI(Clone)/mainUI/triggerBtn";

    static string Level(int id)
    {
        return "Res/Level/level_" + id.ToString("00") + "/level" + id.ToString("00");
    }

    // Stands on step id's axis behind its key point, looking at it, and presses the trigger once
    // the meter is full.
    void Trigger(int level, int id)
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
    void Enter(int level)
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

    [Fact]
    public void ATapOnLevelOneEntersItAndItsEndSavesTheRecordAndLoadsLevelTwo()
    {
        Enter(1);
        Trigger(1, 1);

        Until(() => SceneManager.GetActiveScene().name == Level(2));
        Assert.Equal(1, SaveLoadManager.Instance.RecLevel.Load(0));
    }

    // Each level's own puzzle, played to its end: "k N" stands at key point N and presses the
    // trigger, "m N" taps mechanism N.
    [Theory]
    [InlineData(2, "m 1, k 1")]
    [InlineData(3, "k 1, k 2")]
    [InlineData(4, "m 2, k 1")]
    [InlineData(5, "m 7, m 8, m 9, m 10, m 11, m 12, k 1")]
    [InlineData(6, "k 1, k 2, k 3, k 4, k 5")]
    [InlineData(7, "k 1, k 2, k 3, k 4")]
    [InlineData(8, "k 1, k 5, k 3")]
    [InlineData(9, "k 1, k 2, k 3, k 4, k 5")]
    [InlineData(10, "k 1, k 2, k 3, k 4, k 5")]
    [InlineData(11, "k 1, k 2, k 3, k 4, k 5")]
    [InlineData(12, "")]
    public void EachLevelIsPlayedThroughItsOwnManagerToItsEnd(int level, string moves)
    {
        Enter(level);
        foreach (string move in moves.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] words = move.Trim().Split(' ');
            int id = int.Parse(words[1]);
            if (words[0] == "m") Tap("root/level_" + level.ToString("00") + "/mechanism" + id);
            else Trigger(level, id);
        }

        if (level < 12)
        {
            Until(() => SceneManager.GetActiveScene().name == Level(level + 1), 1800);
        }
        else
        {
            Until(() => GameObject.Find("UI(Clone)/NewStaffUI").GetComponent<Canvas>().enabled, 1800);
            Until(() => SceneManager.GetActiveScene().name == Scenes.Home);
        }
        Assert.Equal(level, SaveLoadManager.Instance.RecLevel.Load(0));
    }
}
