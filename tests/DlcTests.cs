// The DLC levels, played from the DLC map as a player plays them, in the host's input
// forms: the map's switch, taps on level selectors and mechanisms, the device's pose, the trigger
// button; from level 3 on, the store dialog's restore of the purchase the test has paid.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DlcTests : World
{
    // The level's moves, once it has started: "k N" stands at key point N's B looking at its A (a
    // gaze exactly along BA, whose cosine can round past 1) and presses the trigger once the meter
    // is full; "m N" taps mechanism N from above once it is ready.
    void Play(int level, string moves)
    {
        Until(() => NewGameManager.instance.gameState == NewGameManager.GameState.GAME_START);
        Transform content = GameObject.Find("root/level_" + (200 + level)).transform;
        foreach (string move in moves.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] words = move.Trim().Split(' ');
            int id = (200 + level) * 100 + (words[0] == "k" ? 10 : 50) + int.Parse(words[1]);
            if (words[0] == "k")
            {
                Pose(content.Find("KeyPointObjectB" + id).position, content.Find("KeyPointObjectA" + id).position);
                Frames(3);
                Until(() => GameObject.Find("CESUI/mainUI/triggerBtn/Effect_full_notify") != null);
                Player.Add("button CESUI/mainUI/triggerBtn");
                Frames(3);
                continue;
            }
            NewMechanism mechanism = NewMechanismManager.instance.GetMechanism(id);
            Until(() => mechanism.mechanismState == NewMechanism.MechanismState.MECH_ACTIVE);
            Tap("root/level_" + (200 + level) + "/mechanism" + id, new Vector3(0f, 0.3f, 0.1f));
        }
    }

    [Fact]
    public void ATapOnDlcLevelOneEntersItAndItsEndShowsTheCaptionSavesTheRecordAndLoadsLevelTwo()
    {
        EnterDlc(1);
        Play(1, "k 1, m 1, m 2, m 2, k 2");

        Until(() => NewUIManager.instance.CheckUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN));
        Until(() => SceneManager.GetActiveScene().name == DlcLevel(2));
        Assert.Equal(2, SaveLoadManager.Instance.DlcRecLevel.Load(-1));
    }

    // Each level's own puzzle, played to its end, then the next level in the order 6 -> 10 -> 7 ->
    // 11 -> 8 (unpaid, level 2 leads to the store dialog for 3; level 9 ends on the credits and
    // goes back to the map; the dialog's Cancel leaves the level for the map).
    [Theory]
    [InlineData(2, "m 1, m 2, m 3", 3)]
    [InlineData(3, "k 1, k 2, m 3, m 2", 4)]
    [InlineData(4, "k 1, k 2, m 1, k 3", 5)]
    [InlineData(5, "k 1, m 1, m 2, m 2, k 2", 6)]
    [InlineData(6, "k 1, k 2, m 1, k 3, k 4", 10)]
    [InlineData(7, "k 1, k 2, m 1, m 5, m 4", 11)]
    [InlineData(8, "k 1, k 2, m 1, m 3, k 3, k 4", 9)]
    [InlineData(9, "k 1, k 2", 0)]
    [InlineData(10, "k 1, m 1, m 3, m 3", 7)]
    [InlineData(11, "k 1, k 2, k 3", 8)]
    public void EachDlcLevelIsPlayedThroughItsOwnManagerToItsEndThenTheNextInOrder(int level, string moves, int next)
    {
        if (level >= 3) BrivoRix.Unity3d.SdkU3d.StandInSetPaid(PurchaseManager.ProductId);
        EnterDlc(level);
        Play(level, moves);

        if (level == 2)
        {
            Until(() => NewUIManager.instance.CheckUI(NewUIManager.UITYPE.UI_PURCHASE_STORE_DETERMINE));
            Assert.Equal(next, NewGameManager.instance.tmpScene);
            Player.Add("button UI_PURCHASE_STORE_DETERMINE/Cancel");
            Until(() => SceneManager.GetActiveScene().name == Scenes.Home);
        }
        else if (level == 9)
        {
            Until(() => GameObject.Find("CESUI/NewStaffUI").GetComponent<Canvas>().enabled);
            Until(() => SceneManager.GetActiveScene().name == Scenes.Home);
        }
        else
        {
            Until(() => SceneManager.GetActiveScene().name == DlcLevel(next));
        }
    }

    // A mechanism whose handlers were not attached (as after deserialization) is reported and
    // skipped; the others are set up.
    [Fact]
    public void AMechanismWithoutHandlersIsReportedAndSkipped()
    {
        NewMechanism bare = new NewMechanism(20151);
        NewMechanism set = new NewMechanism(20152);
        int calls = 0;
        set.setMechanismActiveCondition = id => calls++;
        set.setMechanismFinishCondition = id => calls++;
        set.updateMechanism = id => calls++;
        Engine.Build(() =>
        {
            new GameObject("NewGameManager").AddComponent<NewGameManager>();
            NewMechanismManager mechanisms = new GameObject("NewMechanismManager").AddComponent<NewMechanismManager>();
            mechanisms.mechanismList.Add(new NewMechanismManager.NewMechanismDictListEntry(20151, bare));
            mechanisms.mechanismList.Add(new NewMechanismManager.NewMechanismDictListEntry(20152, set));
        });
        Frames(2);
        Assert.Equal(4, calls);
    }

    [Fact]
    public void WithAnotherSavedLanguageADlcLevelsCaptionsComeFromThatLanguagesTable()
    {
        SaveLoadManager.Instance.Language.Save("French");
        EnterDlc(1);
        StartSubtitleUIHandler start = GameObject.Find("UI_START_SUBTITLE_FOREIGN").GetComponent<StartSubtitleUIHandler>();
        Assert.Equal(GameData.GameDataParser.GetValue<string>("Subtitle_French_Data", 201, "stageName"), start.titleText.text);
        Assert.Equal(GameData.GameDataParser.GetValue<List<string>>("Subtitle_French_Data", 201, "startSubtitles")[0], start.subtitleTexts[0].text);

        Play(1, "k 1, m 1, m 2, m 2, k 2");
        Until(() => NewUIManager.instance.CheckUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN));
        EndSubtitleUIHandler end = GameObject.Find("UI_END_SUBTITLE_FOREIGN").GetComponent<EndSubtitleUIHandler>();
        Assert.Equal(GameData.GameDataParser.GetValue<List<string>>("Subtitle_French_Data", 201, "endSubtitles")[0], end.subtitleTexts[0].text);
    }
}
