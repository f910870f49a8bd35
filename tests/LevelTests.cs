// The base levels, played from the map as a player plays them, in the host's input forms:
// the device's pose, taps on level selectors and mechanisms, the trigger button.
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : World
{
    [Fact]
    public void ATapOnLevelOneEntersItAndItsEndSavesTheRecordAndLoadsLevelTwo()
    {
        Enter(1);
        Trigger(1, 1);

        Until(() => SceneManager.GetActiveScene().name == Level(2));
        Assert.Equal(1, SaveLoadManager.Instance.RecLevel.Load(0));
    }

    [Fact]
    public void ASwipeTurnsTheLevelAroundItsAnchor()
    {
        Enter(1);
        Transform root = GameObject.Find("root").transform;
        float before = root.eulerAngles.y;

        // A touch the system cancels does not hold the next swipe back.
        Engine.Touches(new Touch { fingerId = 3, position = new Vector2(600f, 540f), phase = TouchPhase.Began });
        Frames(1);
        Engine.Touches(new Touch { fingerId = 3, position = new Vector2(600f, 540f), phase = TouchPhase.Canceled });
        Frames(1);
        Player.Add("swipe 600 540 1000 540");
        Frames(15);

        Assert.Equal((before - 160f + 360f) % 360f, root.eulerAngles.y, 1);
    }

    // On a machine whose decimal separator is a comma, the tables' dot decimals (step 1's "2.0")
    // still read as written.
    [Fact]
    public void OnACommaDecimalMachineLevelOneStillPlaysToItsEnd()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            Enter(1);
            Trigger(1, 1);
            Until(() => SceneManager.GetActiveScene().name == Level(2));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // A level scene without a root is logged and the load goes on.
    [Fact]
    public void ALevelWithoutARootIsLoggedAndLoadsOn()
    {
        Launch();
        Object.Destroy(GameObject.Find("root"));
        Frames(1);
        SceneLoader.Instance.SceneLoadRequest(0);
        Assert.Contains("##############No Root In This Level@@@@@@@@@@@@@", Log);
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
