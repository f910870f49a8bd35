// The collect items of a DLC level tapped as a player taps them, the collect button's count
// and the gallery it opens, in the host's input forms.
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CollectTests : World
{
    // Enters DLC level 1 and, once it has started, looks down at collect item id and taps it.
    void Collect(int id)
    {
        EnterDlc(1);
        Until(() => NewGameManager.instance.gameState == NewGameManager.GameState.GAME_START);
        Tap("root/level_201/CollectItem" + id, new Vector3(0f, 0.3f, 0.1f));
    }

    static string Text(int id, string language)
    {
        return GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData(id), language);
    }

    [Fact]
    public void ATapOnACollectItemShowsTheNoticeSavesTheItemAndCountsIt()
    {
        // A save from before the table's later items: only item 11 in it.
        SaveLoadManager.Instance.CollectRecord.Save("{\"11\":false}");
        Collect(12);

        Assert.Equal(string.Format(Text(48, "English"), Text(1012, "English")), GameObject.Find("UI_COLLECT_NOTIFY/Text").GetComponent<Text>().text);
        JsonData record = JsonMapper.ToObject(SaveLoadManager.Instance.CollectRecord.Load(""));
        Assert.True((bool)record["12"]);
        Assert.False((bool)record["11"]);
        Assert.Equal("1/4", GameObject.Find("UI_COLLECT_BUTTON/Progress").GetComponent<Text>().text);
    }

    // The gallery opens at the current level, collected items first; its arrows stop at the first
    // item of the first level and the last of the last.
    [Fact]
    public void TheGalleryPagesNextAndPreviousAndStopsAtBothEnds()
    {
        SaveLoadManager.Instance.Language.Save("French");
        Collect(12);
        Player.Add("button UI_COLLECT_BUTTON/Collect/Button");
        Frames(2);
        CollectMenuHandler gallery = GameObject.Find("UI_COLLECT_MENU").GetComponent<CollectMenuHandler>();
        Assert.Equal(12, gallery.itemId);
        Assert.Equal(GameData.GameDataParser.GetValue<string>("Subtitle_French_Data", 201, "stageName"), gallery.titleText.text);
        Assert.Equal(Text(1012, "French"), gallery.itemText.text);
        Assert.False(gallery.leftObj.activeSelf);

        for (int i = 0; i < 43; i++)
        {
            Player.Add("button UI_COLLECT_MENU/Right");
            Frames(1);
        }
        Assert.Equal(114, gallery.itemId);
        Assert.Equal("", gallery.itemText.text);
        Assert.False(gallery.rightObj.activeSelf);
        Player.Add("button UI_COLLECT_MENU/Left");
        Frames(1);
        Assert.Equal(113, gallery.itemId);
        Assert.True(gallery.rightObj.activeSelf);

        Player.Add("button UI_COLLECT_MENU/Close");
        Frames(2);
        Assert.Null(GameObject.Find("UI_COLLECT_MENU"));
        Assert.NotNull(GameObject.Find("UI_COLLECT_BUTTON/Collect"));
    }
}
