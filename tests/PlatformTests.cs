// From the home scene, in the host's input forms: the DLC purchase and
// restore (only the test's own StandInSetPaid pays), sign-in's agreement and user centre, the
// headset mode, the AR safety rules; then the rules they rest on.
using System.Reflection;
using BrivoRix.Unity3d;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlatformTests : World
{
    static bool Shown(string ui)
    {
        return GameObject.Find(ui) != null;
    }

    static bool MenuOpen()
    {
        return Shown("UI_PURCHASE_MENU") && GameObject.Find("UI_PURCHASE_MENU").GetComponent<Canvas>().enabled;
    }

    // The DLC map with levels 1-8 cleared, its buy button pressed: the purchase menu opens.
    LevelSelectManager ToPurchaseMenu()
    {
        SaveLoadManager.Instance.PlaySection.Save((int)AppManager.SECTION.DLC);
        SaveLoadManager.Instance.DlcRecLevel.Save(8);
        LevelSelectManager map = ToMap();
        Player.Add("button UI_PURCHASE_BUTTON/purchase/Button");
        Until(MenuOpen);
        return map;
    }

    [Fact]
    public void AnUnpaidPurchaseFailsAndDlcThreeStaysShutWhileAPaidRestoreOpensItAndSavesTheRecord()
    {
        LevelSelectManager map = ToPurchaseMenu();
        Player.Add("button UI_PURCHASE_MENU/Purchase");
        Until(() => Shown("UI_PURCHASE_FAIL_NOTIFY"));
        map.OnSelectLevel(3);
        Assert.True(Playing("Level203Shake"));
        Assert.Equal("", SaveLoadManager.Instance.PurchaseRecord.Load());

        SdkU3d.StandInSetPaid(PurchaseManager.ProductId);
        Player.Add("button UI_PURCHASE_MENU/Recover");
        Until(() => Shown("UI_RECOVER_SUCCESS_NOTIFY"));
        Assert.Equal(PurchaseManager.ProductId, SaveLoadManager.Instance.PurchaseRecord.Load());
        map.OnSelectLevel(3);
        Assert.True(Playing("Level203Cutscene"));
    }

    [Fact]
    public void TheAgreementAcceptedOnceIsNotAskedAgainAndTheUserCentreOpensThroughTheSdk()
    {
        Launch();
        Until(() => Shown("UserAgreement(Clone)"));
        Player.Add("button UserAgreement(Clone)/Agree");
        Player.Add("button UserCenterUI(Clone)");
        Until(() => Log.Contains("CallbackMessage - OnLeaveSdk: code=0, msg="));
        Assert.Contains("Open User Center", Log);
        Assert.False(Shown("UserAgreement(Clone)"));

        Restart();
        Launch();
        Until(() => LoginManager.Instance.HasLogin);
        Frames(10);
        Assert.False(Shown("UserAgreement(Clone)"));
    }

    [Fact]
    public void TheSwitchTurnsTheHeadsetModeOnAKeyOpensItsMenuAndBackReturnsToTheMap()
    {
        Enter(1);
        Player.Add("button UI(Clone)/mainUI/ListLayer/modeBtn");
        Until(() => GameObject.Find("UI(Clone)/ModeUI").GetComponent<Canvas>().enabled);
        Player.Add("Y");
        Until(() => HoloModeSwitch.Instance.InHoloKitMode);

        Player.Add("U");
        Until(() => GameObject.Find("HoloUI(Clone)/MainUI").GetComponent<Canvas>().enabled);
        Player.Add("Y");
        Until(() => GameObject.Find("HoloUI(Clone)/BackUI").GetComponent<Canvas>().enabled);
        Player.Add("Y");
        Until(() => SceneManager.GetActiveScene().name == Scenes.Home);
    }

    [Fact]
    public void FiveSecondsOfLostTrackingInALevelBringTheMap()
    {
        Enter(1);
        Player.Add("track lost");
        Frames(140);
        Assert.Equal(Level(1), SceneManager.GetActiveScene().name);
        Until(() => SceneManager.GetActiveScene().name == Scenes.Home, 20);
        Assert.False(Shown("UI_STAY_BG_RESCAN_NOTIFY"));
    }

    // The start's offer: the purchase menu (which signs in for its price) comes before the start's
    // login step, after which a new user is asked to agree.
    [Fact]
    public void APromotedProductShowsAnUnpaidPlayerThePurchaseMenuBeforeTheLoginAndClosingItGoesOnToTheLogin()
    {
        SdkU3d.StandInSetNoticeProduct(PurchaseManager.ProductId);
        Launch();
        Until(MenuOpen);
        Frames(30);
        Assert.False(Shown("UserAgreement(Clone)"));
        Player.Add("button UI_PURCHASE_MENU/Close");
        Until(() => Shown("UserAgreement(Clone)"));
        Assert.False(Shown("UI_PURCHASE_MENU"));
    }

    // The purchase rules: a restore the store does not answer in time ends in the timeout notice
    // and the levels stay shut; at the map Escape closes the menu and the gate's dialog; a paid
    // purchase at the gate of a shut level enters that level.
    [Fact]
    public void PurchaseRulesAnUnansweredRestoreTimesOutEscapeClosesAtTheMapAndAPaidPurchaseAtTheGateEntersTheLevel()
    {
        LevelSelectManager map = ToPurchaseMenu();
        typeof(PurchaseManager).GetField("FullQueryTimeBound", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(PurchaseManager.Instatnce, 0f);
        Player.Add("button UI_PURCHASE_MENU/Recover");
        Until(() => Shown("UI_RECOVER_TIMEOUT_NOTIFY"));
        Assert.Equal(-1, NewGameManager.instance.DLCPurchased);
        Player.Add("Escape");
        Until(() => !Shown("UI_PURCHASE_MENU"), 3);
        map.OnSelectLevel(3);
        Until(() => Shown("UI_PURCHASE_STORE_DETERMINE"));
        Player.Add("Escape");
        Until(() => !Shown("UI_PURCHASE_STORE_DETERMINE"), 3);
        Assert.Equal(Scenes.Home, SceneManager.GetActiveScene().name);
        map.OnSelectLevel(3);
        Until(() => Shown("UI_PURCHASE_STORE_DETERMINE"));

        SdkU3d.StandInSetPaid(PurchaseManager.ProductId);
        Player.Add("button UI_PURCHASE_STORE_DETERMINE/Confirm");
        Until(MenuOpen);
        Player.Add("button UI_PURCHASE_MENU/Purchase");
        Until(() => NewGameManager.instance.curScene == 3);
        Assert.Equal(PurchaseManager.ProductId, SaveLoadManager.Instance.PurchaseRecord.Load());
    }

    // Bought from the base map's button, the DLC stays bought while the map switches to it.
    [Fact]
    public void APaidPurchaseFromTheBaseMapSwitchesToTheDlcAndStaysBought()
    {
        SdkU3d.StandInSetPaid(PurchaseManager.ProductId);
        ToMap();
        Player.Add("button UI_PURCHASE_BUTTON/purchase/Button");
        Until(MenuOpen);
        Player.Add("button UI_PURCHASE_MENU/Purchase");
        Until(() => LevelSelectManager.Instance.SelectLvMode == (int)AppManager.SECTION.DLC);
        Frames(60);
        Assert.Equal(1, NewGameManager.instance.DLCPurchased);
        Assert.Equal(PurchaseManager.ProductId, SaveLoadManager.Instance.PurchaseRecord.Load());
    }

    // The AR rules: a resumed app leaves the level only after a long pause, once armed by a resume;
    // in a level, walking 7 m gives its notice and 10 m (off the floor) leaves it for the map, while
    // a flat walk past 11 m after the last level starts the easter egg.
    [Fact]
    public void ArRulesALongPauseLeavesTheLevelAndSevenMetresWarnBeforeTenLeave()
    {
        Enter(1);
        Player.Add("pause 0");
        Frames(2);
        ARManager.Instance._pauseBound = 0.05;
        Player.Add("pause 0.1");
        Until(() => Shown("UI_STAY_BG_RESCAN_NOTIFY"), 3);
        Until(() => SceneManager.GetActiveScene().name == Scenes.Home);

        Restart();
        Enter(1);
        Player.Add("pose 7.5 0 0 0 0 0");
        Until(() => Shown("UI_DISTANCE_SEVEN_NOTIFY"));
        Assert.False(Shown("UI_DISTANCE_TEN_NOTIFY"));
        Player.Add("pose 10.5 0.5 0 0 0 0");
        Until(() => Shown("UI_DISTANCE_TEN_NOTIFY"));
        Until(() => SceneManager.GetActiveScene().name == Scenes.Home);

        // Back at the map after the last level, a flat walk past 11, 13 and 15 m plays the easter
        // egg: the sky turns red, the scan text calls out, then the game says goodbye and quits.
        Restart();
        Enter(12);
        Until(() => SceneManager.GetActiveScene().name == Scenes.Home, 1800);
        Frames(30);
        foreach (string metres in new[] { "11.5", "13.5", "15.5" })
        {
            Player.Add("pose " + metres + " 0 0.5 0 90 0");
            Frames(10);
        }
        Assert.Equal(Color.red, SkyboxController.Instance.skyboxes[0].GetColor("_Color"));
        Until(() => Engine.QuitRequested);
        Assert.False(Shown("UI_DISTANCE_TEN_NOTIFY"));
    }
}
