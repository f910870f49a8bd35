using System;
using System.Collections;
using BrivoRix.Unity3d;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's one way to the platform SDK (SdkU3d): sign-in, user centre, purchase query and
/// order check, and the play telemetry, each handed to the SDK. Its answers come back through
/// SdkU3dCallbackMessage.
/// </summary>
public class UnisdkManager
{
    private static UnisdkManager _instance = null;

    // Unix times (seconds) of the start-up steps, sent with the load and login-role events.
    public long _enterStartAniTime;
    public long _aniFinishTime;
    public long _enterLvSelectTime;
    public long _wakeupTime;

    public static UnisdkManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UnisdkManager();
            }
            return _instance;
        }
    }

    public long GetTimestamp()
    {
        return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
    }

    public void ntLogin()
    {
        SdkU3d.ntLogin();
    }

    public void ntOpenManager()
    {
        SdkU3d.ntOpenManager();
    }

    // The questionnaire page reported it was finished.
    public void SetQuestionStatus()
    {
        Send("QuestionFinish", new JsonData());
    }

    public IEnumerator getPayEnv()
    {
        Debug.Log("pay env: " + SdkU3d.getPayChannel());
        yield break;
    }

    // The product the platform's notice offers at start, or "no productId" when it offers none.
    public string getAppNoticeProduct()
    {
        string productId = SdkU3d.getNoticeProduct();
        return string.IsNullOrEmpty(productId) ? "no productId" : productId;
    }

    /// <summary>
    /// Answers PurchaseManager.UdidQueryCallback, a frame later (the caller marks the query as
    /// waiting after starting it): TRUE when the SDK holds a paid order for the DLC.
    /// </summary>
    public IEnumerator getPurchased(string udid)
    {
        yield return null;
        bool paid = false;
        foreach (NtOrderInfo order in SdkU3d.getCheckedOrders())
        {
            if (order.productId == PurchaseManager.ProductId && order.orderStatus == OrderStatus.OS_SDK_CHECK_OK)
            {
                paid = true;
            }
        }
        PurchaseManager.Instatnce.UdidQueryCallback(paid ? PurchaseManager.QueryResult.TRUE : PurchaseManager.QueryResult.FALSE);
    }

    // The SDK answers OnOrderCheck.
    public void checkOrder(string productId, string payChannel)
    {
        NtOrderInfo order = new NtOrderInfo();
        order.productId = productId;
        order.payChannel = payChannel;
        SdkU3d.ntCheckOrder(order);
    }

    #region telemetry
    public int SendActivation()
    {
        return Send("Activation", new JsonData());
    }

    public int SendInstall()
    {
        return Send("Install", new JsonData());
    }

    public int SendLoad()
    {
        JsonData fields = new JsonData();
        fields["enterStartAniTime"] = _enterStartAniTime;
        fields["aniFinishTime"] = _aniFinishTime;
        fields["enterLvSelectTime"] = _enterLvSelectTime;
        return Send("Load", fields);
    }

    public int SendLoginRole()
    {
        JsonData fields = new JsonData();
        fields["wakeupTime"] = _wakeupTime;
        return Send("LoginRole", fields);
    }

    public int SendPlayerEnterLevel(int levelId)
    {
        JsonData fields = new JsonData();
        fields["levelId"] = levelId;
        return Send("PlayerEnterLevel", fields);
    }

    public int SendPlayerCompleteLevel()
    {
        return Send("PlayerCompleteLevel", new JsonData());
    }

    public int SendPlayerCompleteStep(JsonData logData)
    {
        return Send("PlayerCompleteStep", WithLog(logData));
    }

    public int SendPlayerFindTutorial(JsonData logData)
    {
        return Send("PlayerFindTutorial", WithLog(logData));
    }

    public int SendPlayerEnterShare(string channel, JsonData logData)
    {
        JsonData fields = WithLog(logData);
        fields["channel"] = channel;
        return Send("PlayerEnterShare", fields);
    }

    public int SendPlayerCompleteShare(string channel, int result)
    {
        JsonData fields = new JsonData();
        fields["channel"] = channel;
        fields["result"] = result;
        return Send("PlayerCompleteShare", fields);
    }

    // The level's log ({levelId, steps}) under "log"; an empty one (no level) is left out.
    private static JsonData WithLog(JsonData logData)
    {
        JsonData fields = new JsonData();
        if (logData != null && logData.GetJsonType() != JsonType.None)
        {
            fields["log"] = logData;
        }
        return fields;
    }

    // Hands one event to the SDK with its time and the signed-in uid; 0 once handed over.
    private int Send(string eventName, JsonData fields)
    {
        fields["event"] = eventName;
        fields["time"] = GetTimestamp();
        fields["uid"] = SdkU3d.getPropStr("UIN");
        SdkU3d.ntExtendFunc(fields.ToJson());
        return 0;
    }
    #endregion
}
