// The launch through the host's scenes up to the map, the map's unlock
// rules and a tap on a level selector.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LaunchTests : World
{
    static string Text(string textId)
    {
        // Enum.Parse throws on a name that is not a UIText member; the text then goes through
        // SetUIText and ProcessString, so expectations follow the loaded language table.
        return GameManager.instance.ProcessString(GameManager.instance.SetUIText((GameManager.UIText)System.Enum.Parse(typeof(GameManager.UIText), textId)));
    }

    [Fact]
    public void LaunchReachesTheHomeSceneAndSendsFirstLaunchAnalyticsOnce()
    {
        Launch();
        Assert.True(SaveLoadManager.Instance.FirstOpenFlag.HasSavedValue());

        // The flag saved by the first launch survives Restart, and the assertion needs exactly one
        // activation line across both launches.
        Restart();
        Launch();

        Assert.Single(Log.FindAll(line => line.StartsWith("send activation log")));
    }

    [Fact]
    public void HomeLoadsTablesAndMusicAndThePlaneOpensTheMap()
    {
        Launch();
        Assert.Equal("English", GameManager.instance.language);
        Assert.Equal(12, GameManager.instance.lastLevel);
        Assert.True(GameManager.instance.GetComponent<AudioSource>().isPlaying);
        Text scan = GameObject.Find("showText").GetComponent<Text>();
        Assert.Equal(Text("SCAN_TEXT"), scan.text);

        // The scan text is checked again only once _chixuEffect is active; the map is pressed open
        // after that.
        Until(() => Home._chixuEffect.activeSelf);
        Assert.Equal(Text("SCAN_SUCCESS_TEXT"), scan.text);
        Home.HomePress();

        // The map counts as loaded once LevelItem1 exists under the base board.
        Until(() => GameObject.Find("root/level_100/base/board/LevelItem1") != null);
        Assert.True(Playing("Cutscene"));
    }

    [Fact]
    public void BaseLevelsOpenUpToOnePastTheClearedOne()
    {
        // With record 3, selectors appear up to LevelItem4 and not LevelItem5: one past the
        // cleared level.
        SaveLoadManager.Instance.RecLevel.Save(3);
        LevelSelectManager map = ToMap();
        GameObject switcher = Home.GetComponent<Lv100Switcher>().NoticeRedSpot;
        Frames(1);
        Assert.True(switcher.activeSelf);
        Assert.NotNull(GameObject.Find("root/level_100/base/board/LevelItem4"));
        Assert.Null(GameObject.Find("root/level_100/base/board/LevelItem5"));

        // A pick beyond the open range only logs; the open level 4 starts its cutscene.
        map.OnSelectLevel(5);
        Assert.Contains("############level select get a wrong level id: 5", Log);
        map.OnSelectLevel(4);
        Assert.True(Playing("Level4Cutscene"));
    }

    [Fact]
    public void DlcLevelsFromThreeShakeAndStayShutWhileUnpaid()
    {
        // The DLC record of 8 is saved here, yet levels 3 and 10 still shake, so while unpaid the
        // record alone does not open them.
        SaveLoadManager.Instance.PlaySection.Save((int)AppManager.SECTION.DLC);
        SaveLoadManager.Instance.DlcRecLevel.Save(8);
        LevelSelectManager map = ToMap();

        map.OnSelectLevel(3);
        Assert.True(Playing("Level203Shake"));
        Until(() => NewUIManager.instance.CheckUI(NewUIManager.UITYPE.UI_PURCHASE_STORE_DETERMINE));
        // tmpScene holds the picked level while the store dialog is up.
        Assert.Equal(3, NewGameManager.instance.tmpScene);

        map.OnSelectLevel(10);
        Assert.True(Playing("Level210Shake"));
        // Waiting until level 10's shake ends puts the next pick, and the Playing check after it,
        // past the earlier animation.
        Until(() => !Playing("Level210Shake"));
        map.OnSelectLevel(2);
        Assert.True(Playing("Level202Cutscene"));
    }

    // A refused pick leaves the map's switch free; the sweep back to the base map runs along the
    // DLC map's own axis, wherever that map lies.
    [Fact]
    public void ARefusedPickLeavesTheSwitchFreeAndTheSweepBackRunsAlongTheDlcMap()
    {
        SaveLoadManager.Instance.PlaySection.Save((int)AppManager.SECTION.DLC);
        LevelSelectManager map = ToMap();
        Transform dlcMap = map._dlcMap.transform;
        // Moving and turning the DLC map's parent makes the check below depend on the map's own
        // transform, not the world axes.
        dlcMap.parent.position += new Vector3(0.3f, 0f, 0.2f);
        dlcMap.parent.rotation = Quaternion.Euler(0f, 90f, 0f);

        map.OnSelectLevel(5);
        Assert.Contains("############level select get a wrong level id: 5", Log);
        Player.Add("button HomeUI(Clone)/Switch/DlcBtn");
        GameObject sweep = map.GetComponent<DLevel100Dissolve>().DlcToBaseEF;
        Until(() => sweep.activeSelf);
        Frames(2);
        // The cross product is zero only when the sweep lies on the line through the map along its
        // right axis; after the 90 degree yaw, right is (0, 0, -1), so an offset of (0, 0, 0.5)
        // gives zero.
        Assert.Equal(0f, Vector3.Cross(sweep.transform.position - dlcMap.position, dlcMap.right).magnitude, 3);
        Until(() => map.SelectLvMode == (int)AppManager.SECTION.BASE);
    }

    [Fact]
    public void ATapOnALevelSelectorSelectsThatLevel()
    {
        SaveLoadManager.Instance.RecLevel.Save(2);
        ToMap();
        Transform item = GameObject.Find("root/level_100/base/board/LevelItem2").transform;
        // Turning the camera onto the item puts it under the screen centre, where the tap lands.
        Camera.main.transform.LookAt(item);
        Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

        // Press and release fall on separate frames, as in a real tap.
        Engine.Mouse(centre, true);
        Frames(1);
        Engine.Mouse(centre, false);
        Frames(1);

        Assert.True(Playing("Level2Cutscene"));
    }

    [Fact]
    public void EscapeTwiceWithinFourSecondsAtTheMapQuits()
    {
        ToMap();
        Engine.Press(KeyCode.Escape);
        // The first pair is 150 frames apart and must not quit, so that gap falls outside the
        // window; the third press comes one frame after the second and quits.
        Frames(150);
        Engine.Press(KeyCode.Escape);
        Frames(1);
        Assert.False(Engine.QuitRequested);

        Engine.Press(KeyCode.Escape);
        Frames(1);
        Assert.True(Engine.QuitRequested);
    }
}
