// Sign-in, through the SDK's answers, and the SDK demo screen, on the game's own
// classes with the BrivoRix SDK stand-in answering through SdkU3dCallbackMessage.
using System.Collections.Generic;
using BrivoRix.Unity3d;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its scene inside Engine.Build and then runs frames, so the SDK's answers arrive
/// through the SdkU3dCallbackMessage object and reach the game's handlers.
/// </summary>
public class SdkTests : World
{
    [Fact]
    public void LoginDoneLogsInAndDlcOrderCheckComesBackUnpaid()
    {
        // This is set inside the Build callback and used after Build returns.
        LoginManager login = null;
        Engine.Build(() =>
        {
            new GameObject("SdkCallback").AddComponent<SdkU3dCallbackMessage>();
            GameObject loginObject = new GameObject("LoginManager");
            login = loginObject.AddComponent<LoginManager>();
            login.BgMask = loginObject.AddComponent<Image>();
            new GameObject("NewGameManager").AddComponent<NewGameManager>();
            new GameObject("ClickManager").AddComponent<ClickManager>().enabled = false;
            new GameObject("ARManager").AddComponent<ARManager>();
            // The purchase-fail notice as a bare hierarchy, the way its handler looks it up.
            GameObject notice = Engine.NewPrefab("PurchaseFailNotify");
            notice.AddComponent<CanvasGroup>();
            new GameObject("Text").AddComponent<Text>().transform.SetParent(notice.transform, false);
            new GameObject("Panel").AddComponent<Button>().transform.SetParent(notice.transform, false);
            // The notice is registered under UI_PURCHASE_FAIL_NOTIFY so a failed order can open
            // it, and the test later finds it by that name.
            NewUIManager.UICore core = new NewUIManager.UICore { UIObject = notice, UIHandler = "PurchaseFailNotifyUIHandler", UIData = new NewUIManager.UIConfig() };
            new GameObject("NewUIManager").AddComponent<NewUIManager>().UIDataList = new List<NewUIManager.UIDataDictListEntry>
            {
                new NewUIManager.UIDataDictListEntry(NewUIManager.UITYPE.UI_PURCHASE_FAIL_NOTIFY, core)
            };
        });
        bool finished = false;
        // The handler is attached before any frame runs, so the finish callback cannot be missed.
        login.LoginFinishAction += () => finished = true;
        Frames(1);

        login.Login();
        Frames(2);
        Assert.True(login.HasLogin);
        Assert.True(finished);
        Assert.True(login.IsNewUser);

        // The order check comes back as a failed payment, so the DLC flag stays unset and no
        // purchase record is written.
        UnisdkManager.Instance.checkOrder(PurchaseManager.ProductId, "app_store");
        Frames(2);
        Assert.Contains("pay fail", Log);
        Assert.NotEqual(1, NewGameManager.instance.DLCPurchased);
        Assert.NotNull(GameObject.Find("UI_PURCHASE_FAIL_NOTIFY"));
        Assert.Equal("", SaveLoadManager.Instance.PurchaseRecord.Load());
    }

    [Fact]
    public void DemoButtonsReachTheSdkAndShowItsAnswers()
    {
        Engine.Build(() =>
        {
            GameObject callbackObject = new GameObject("RObj");
            callbackObject.AddComponent<DEMO>();
            callbackObject.AddComponent<SdkU3dCallbackMessage>();
        });
        Frames(2);
        Assert.Contains(GUI.StandInLabels, label => label.Contains("OnFinishInit: code=0"));

        // Button 4 is "PauseView"; DEMO lays its buttons out in a column from the top left.
        int gap = Screen.width / 100;
        float height = Screen.width / 3.5f / 3;
        Vector3 point = new Vector3(gap + 5, Screen.height - (gap + 4 * (gap + height) + 5), 0);
        // The press and the release fall on separate frames so that the GUI sees a complete click.
        Engine.Mouse(point, true);
        Frames(1);
        Engine.Mouse(point, false);
        Frames(2);
        Assert.Contains(GUI.StandInLabels, label => label.Contains("OnContinue: code=0"));
    }
}
