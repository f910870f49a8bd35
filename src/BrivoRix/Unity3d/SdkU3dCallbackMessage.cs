/*
 * Receives callback messages from the native SDK as JSON strings and forwards them to the game's
 * login, purchase, survey and UI managers. OnSdkMsgCallback reads the callback type, result code
 * and data from each message and calls the handler for that type. After a successful login, a
 * coroutine posts the stored SAUTH_JSON to a validation server and copies the returned account
 * fields into SDK properties. It then calls LoginManager's login-done and leave-SDK callbacks in
 * that order, whatever the result. Purchase handlers set PurchaseManager query results and notify
 * NewGameManager. Every handler writes its trace through log, which also sends it up the
 * hierarchy.
 */
using LitJson;
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

namespace BrivoRix.Unity3d
{
    public class SdkU3dCallbackMessage : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Expects a JSON object with "callbackType" (string), "code" (int) and "data". Each case
        /// casts data to the type its handler needs, so data must hold that JSON type: a string for
        /// most cases, a bool for OnIsDarenUpdated and OnShare. OnOrderCheck and OnRestoreCompleted
        /// receive the raw JsonData instead. A callback type with no matching case, and the four
        /// empty cases, do nothing after the log line.
        /// </summary>
        public void OnSdkMsgCallback(string jsonstr)
        {
            log("CallbackMessage - OnGameSdkCallback message: jsonstr=" + jsonstr);

            JsonData json = JsonMapper.ToObject(jsonstr);
            string callbackType = (string)json["callbackType"];
            int code = (int)json["code"];
            JsonData jsonData = json["data"];
            switch (callbackType)
            {
                case "OnFinishInit":
                    {
                        OnFinishInit(code, (string)jsonData);
                        break;
                    }
                case "OnLoginDone":
                    {
                        OnLoginDone(code, (string)jsonData);
                        break;
                    }
                case "onLogoutDone":
                    {
                        OnLogoutDone(code, (string)jsonData);
                        break;
                    }
                case "OnLeaveSdk":
                    {
                        OnLeaveSdk(code, (string)jsonData);
                        break;
                    }
                case "OnOrderCheck":
                    {
                        OnOrderCheck(code, jsonData);
                        break;
                    }
                case "OnContinue":
                    {
                        OnContinue(code, (string)jsonData);
                        break;
                    }
                case "OnExitView":
                    {
                        OnExitView(code, (string)jsonData);
                        break;
                    }
                case "OnQueryFriendList":
                    {
                        break;
                    }
                case "OnQueryAvailablesInvitees":
                    {
                        break;
                    }
                case "OnQueryMyAccount":
                    {
                        break;
                    }
                case "OnApplyFriend":
                    {
                        break;
                    }
                case "OnIsDarenUpdated":
                    {
                        OnIsDarenUpdated(code, (bool)jsonData);
                        break;
                    }
                case "OnQueryRank":
                    {
                        break;
                    }
                case "OnShare":
                    {
                        OnShare(code, (bool)jsonData);
                        break;
                    }
                case "OnExtendFuncCall":
                    {
                        OnExtendFuncCall(code, (string)jsonData);
                        break;
                    }
                case "OnRestoreCompleted":
                    {
                        log("Here is CALLBACKTYPE_OnRestoreCompleted!!!!");
                        OnRestoreCompleted(code, jsonData);
                        break;
                    }
                case "OnQuerySkuDetails":
                    {
                        log("CALLBACKTYPE_OnQuerySkuDetails");
                        OnQuerySkuDetails(code, (string)jsonData);
                        break;
                    }
                case "OnWebViewNativeCall":
                    {
                        log("CALLBACKTYPE_OnWebViewNativeCall");
                        OnWebViewNativeCall(code, (string)jsonData);
                        break;
                    }
            }
        }
        void OnRestoreCompleted(int code, JsonData data)
        {
            log("OnRestoreCompleted start");
            // The data is serialized back to JSON text and then mapped to a list of strings, so it
            // must be a JSON array of strings, for example ["a","b"].
            List<string> owned = JsonMapper.ToObject<List<string>>(data.ToJson());
            PurchaseManager.QueryResult _query_result = PurchaseManager.QueryResult.NO_QUERY;
            // Holds a product-ownership check: with ProductId "b" and the list above, the result
            // is TRUE; with an empty list it is FALSE. The NO_QUERY starting value is always
            // overwritten before the call below.
            if(owned.Contains(PurchaseManager.ProductId))
            {
                _query_result = PurchaseManager.QueryResult.TRUE;
            }
            else
            {
                _query_result = PurchaseManager.QueryResult.FALSE;
            }
            PurchaseManager.Instatnce.AppidQueryCallback(_query_result);
            log("OnRestoreCompleted end");
        }
        void OnFinishInit(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnFinishInit: code={0}, msg={1}", code, msg));
        }

        void OnLoginDone(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnLoginDone: code={0}, msg={1}", code, msg));
            // Only code 0 starts server validation. Any other code is logged and nothing else
            // happens here, so LoginManager gets no callback from this path.
            if (code == 0)
            {
                StartCoroutine(validateAccessTokenUsingOauthCodeGAS());
            }
        }

        /// <summary>
        /// Posts the SAUTH_JSON property as the UTF-8 JSON body and waits for the response. A
        /// transport error, or a code in the response's "payload" other than 200, only builds and
        /// logs an error text. Code 400 is further split by "subcode": 0, then 1, then anything
        /// else. The two LoginManager calls at the end run on success and on every handled error.
        /// An exception while parsing the response ends the coroutine before those calls.
        /// </summary>
        IEnumerator validateAccessTokenUsingOauthCodeGAS()
        {
            log("validateAccessTokenUsingOauthCodeGAS");

            string postUrl = "https://sauth.example/gas/sauth";
            string sauthJson = SdkU3d.getPropStr("SAUTH_JSON");
            // Only whether the token JSON is empty is logged; its content is kept out of the log.
            log("sauthJson=" + (string.IsNullOrEmpty(sauthJson) ? "<empty>" : "<hidden>"));
            UTF8Encoding encoding = new UTF8Encoding();
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Content-Type", "application/json");
            WWW www = new WWW(postUrl, encoding.GetBytes(sauthJson), postHeader);
            yield return www;
            string errorRet = string.Empty;
            if (!string.IsNullOrEmpty(www.error))
            {   
                errorRet = "WWW error: " + www.error + "content: " + www.text;
                log(errorRet);
            }
            else
            {
                JsonData j = JsonMapper.ToObject(www.text);
                JsonData result = j["payload"];
                log("validateAccessTokenUsingOauthCodeGAS " + www.text);
                int code = (int)result["code"];
                log("validateAccessTokenUsingOauthCodeGAS code " + code);
                switch (code)
                {
                    case 200:
                        int aid = (int)result["aid"];
                        
                        log("jfLogin OK!" + aid);
                        SdkU3d.setPropStr("USERINFO_AID", aid.ToString());

                        // The username must contain "@". Everything before the last "@" becomes
                        // UIN, so "abc@x@y" gives "abc@x". With no "@", LastIndexOf returns -1 and
                        // Substring throws.
                        string usr_url = (string)result["username"];
                        Debug.Log("uid=" + usr_url.Substring(0, usr_url.LastIndexOf("@")));
                        SdkU3d.setPropStr("UIN", usr_url.Substring(0, usr_url.LastIndexOf("@")));


                        // Host id and uid get fixed values here, and deviceid is copied from the
                        // UDID property, not read from the response.
                        SdkU3d.setPropStr("USERINFO_HOSTID", "20000");
                        SdkU3d.setPropStr("USERINFO_UID", "10000");
                        SdkU3d.setPropStr("deviceid", SdkU3d.getPropStr("UDID"));

                        // The cast to IDictionary is used to test whether the "url" key exists
                        // without a lookup that could fail. Both "pmyume" and "questionnaire" must
                        // be present in the response. When "url" is missing, questionUrl is reset
                        // to empty so an earlier survey link is not kept.
                        if (((IDictionary)result["pmyume"]["questionnaire"]).Contains("url"))
                        {
                            LoginManager.Instance.questionUrl = (string)result["pmyume"]["questionnaire"]["url"];
                        }
                        else
                        {
                            LoginManager.Instance.questionUrl = string.Empty;
                        }

                        // For this one channel only, the "message" field holds Base64-encoded
                        // UTF-8 JSON. Its token.access_token is decoded and stored as the SESSION
                        // property.
                        if (SdkU3d.getChannel() == "coolpad_sdk")
                        {
                            // ------------- coolpad开始 -------------
                            byte[] data = Convert.FromBase64String((string)result["message"]);
                            String strBase64Decode = System.Text.Encoding.UTF8.GetString(data);
                            JsonData tokenJson = JsonMapper.ToObject(strBase64Decode);
                            JsonData oToken = tokenJson["token"];
                            String session = (string)oToken["access_token"];
                            Debug.Log("session received"); 
                            SdkU3d.setPropStr("SESSION", session);
                            
                            // ------------- coolpad结束 -------------
                        }
                        break;
                    case 400:
                        int subcode = (int)result["subcode"];
                        if (subcode == 0)
                        {
                            errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: unknown cmd";
                        }
                        else if (subcode == 1)
                        {
                            errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: invalid param";
                        }
                        else
                        {
                            errorRet = "validateAccessTokenUsingOauthCodeGAS code 400: bad gameid";
                        }
                        log(errorRet);
                        break;
                    case 401:
                        errorRet = "validateAccessTokenUsingOauthCodeGAS code 401: auth fail";
                        log(errorRet);
                        break;
                    case 501:
                        errorRet = "validateAccessTokenUsingOauthCodeGAS code 501: internal error";
                        log(errorRet);
                        break;
                    case 502:
                        errorRet = "validateAccessTokenUsingOauthCodeGAS code 502: external system error";
                        log(errorRet);
                        break;
                    case -1:
                        errorRet = "validateAccessTokenUsingOauthCodeGAS :parse code error";
                        log(errorRet);
                        break;
                        
                }
            }


            // Login-done is reported before leave-SDK; both run after every handled outcome, so
            // LoginManager must itself check whether the login succeeded.
            LoginManager.Instance.LoginDoneCallback();
            LoginManager.Instance.LeaveSDKCallback();
            yield break;
        }


        void OnLogoutDone(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnLogoutDone: code={0}, msg={1}", code, msg));
            LoginManager.Instance.LogoutDoneCallback();
        }

        void OnLeaveSdk(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnLeaveSdk: code={0}, msg={1}", code, msg));
            LoginManager.Instance.LeaveSDKCallback();
        }

        /// <summary>
        /// Only OS_SDK_CHECK_OK counts as a successful payment; every other status goes to the fail
        /// path. On success, NewGameManager is notified first, then both query results are set to
        /// TRUE, then BuyDlcSucCallback runs.
        /// </summary>
        void OnOrderCheck(int code, JsonData jsonOrder)
        {
            NtOrderInfo order = NtOrderInfo.FromJsonData(jsonOrder);
            log(string.Format("CallbackMessage - OnOrderCheck: code={0} order={1} status={2}", code, order.orderId, order.orderStatus));
            if (order.orderStatus == OrderStatus.OS_SDK_CHECK_OK)
            {
                log("pay successfully");
                NewGameManager.instance.OnPurchaseDLCSuccess();
                PurchaseManager.Instatnce.AppidQueryCallback(PurchaseManager.QueryResult.TRUE);
                PurchaseManager.Instatnce.UdidQueryCallback(PurchaseManager.QueryResult.TRUE);
                PurchaseManager.Instatnce.BuyDlcSucCallback();
            }
            else
            {
                log("pay fail");
                NewGameManager.instance.OnPurchaseDLCFail();
            }
        }

        /// <summary>
        /// Polls for up to 10 rounds while DLCPurchased is not 1. Each round starts a FullQuery
        /// coroutine without waiting for it, then waits one second. For example, if DLCPurchased
        /// becomes 1 during the third wait, the loop ends after about three seconds. After 10
        /// rounds without it, the fail path runs.
        /// </summary>
        IEnumerator validateOrderStatus()
        {
            int pollCount = 0;
            int timeoutCount = 10;  //最多等10秒
            while (NewGameManager.instance.DLCPurchased != 1 && pollCount < timeoutCount)
            {
                StartCoroutine(PurchaseManager.Instatnce.FullQuery(null));
                yield return new WaitForSeconds(1);
                pollCount++;
            }

            // The final check reads DLCPurchased again, so a query that completes during the last
            // wait still counts as success.
            if (NewGameManager.instance.DLCPurchased == 1)
            {
                log("pay successfully");
                NewGameManager.instance.OnPurchaseDLCSuccess();

                PurchaseManager.Instatnce.AppidQueryCallback(PurchaseManager.QueryResult.TRUE);
                PurchaseManager.Instatnce.UdidQueryCallback(PurchaseManager.QueryResult.TRUE);
                PurchaseManager.Instatnce.BuyDlcSucCallback();
            }
            else
            {
                log("pay fail");
                NewGameManager.instance.OnPurchaseDLCFail();
            }
        }


        /// <summary>
        /// Builds a form describing the order and posts it. The response's "ret" value decides only
        /// which line is logged: 1 logs success, any other value logs failure. No purchase state is
        /// changed here.
        /// </summary>
        IEnumerator validateMpayResult(NtOrderInfo order)
        {
            log("validateMpayResult");
            WWWForm form = new WWWForm();
            string channel_name = SdkU3d.getPayChannel();
            // The username is UIN + "@" + platform + "." + pay channel + a fixed suffix.
            string username = SdkU3d.getPropStr("UIN") + "@" + SdkU3d.getPlatform() + "." + channel_name + ".win.example";
            // The fallback applies only when DEVICE_ID is null; an empty string is passed through
            // unchanged.
            string deviceId = SdkU3d.getPropStr("DEVICE_ID")!=null ? SdkU3d.getPropStr("DEVICE_ID") : "iphone";
            form.AddField("channel", channel_name);
            form.AddField("platform", SdkU3d.getPlatform());
            form.AddField("app_channel", channel_name + "_appchannel");
            form.AddField("gameid", "g0");
            form.AddField("hostnum", "600");
            form.AddField("userip", "127.0.0.1");
            form.AddField("username", username);
            form.AddField("unum", username);
            form.AddField("aid", "123456789");
            form.AddField("sessionid", SdkU3d.getPropStr("SESSION"));
            form.AddField("devname", deviceId);
            form.AddField("channel_gameid", "g0");
            form.AddField("sn", order.orderId);
            form.AddField("goodsid", order.productId);
            form.AddField("goodsinfo", order.orderDesc);
            form.AddField("goodscount", order.productCount);
            form.AddField("originalmoney", order.productCurrentPrice + "");
            form.AddField("ordermoney", order.productCurrentPrice + "");
            // amount is ten times the product count, so 3 items give 30.
            form.AddField("amount", order.productCount * 10);
            form.AddField("currency", "CNY");
            form.AddField("uinistest", 1);
            // The App Store receipt is added only for the ios platform on the app_store pay
            // channel.
            if (SdkU3d.getPlatform() == "ios" && channel_name == "app_store")
            {
                form.AddField("receipt-data", order.transactionReceipt);

            }
            string postUrl = "http://203.0.113.10:7660/mp/mpay_result";
            WWW www = new WWW(postUrl, form);
            log("validateMpayResult form size=" + form.data.Length);
            yield return www;
            string errorRet = string.Empty;
            if (!string.IsNullOrEmpty(www.error))
            {
                errorRet = "WWW error: " + www.error + "content: " + www.text;
                log(errorRet);
            }
            else
            {
                JsonData j = JsonMapper.ToObject(www.text);
                log("validateMpayResult " + www.text);
                // "ret" is converted through ToString and int.Parse, so a number or a numeric
                // string both work. A non-numeric value throws.
                int ret = int.Parse(j["ret"].ToString());

                if (ret == 1)
                {
                    log("jfOrder OK!");
                }
                else
                {
                    log("jfOrder fail!");
                }
            }

        }

        void OnContinue(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnContinue: code={0}, msg={1}", code, msg));
        }
        void OnExitView(int code, string msg)
        {
            log(string.Format("CallbackMessage - OnExitView: code={0}, msg={1}", code, msg));
            // The SDK gets its exit call before the application quits.
            SdkU3d.exit();
            //kill game process
            Application.Quit();
        }
        void OnQueryFriendList(int code, JsonData data)
        {
            // Builds one JSON line per account and only logs the result. OnQueryAvailablesInvitees
            // and OnQueryRank below follow the same pattern.
            IList<AccountInfo> friendList = AccountInfo.ListFromJsonData(data);
            string str = string.Empty;
            foreach (AccountInfo fi in friendList)
            {
                str += (fi.toJsonData().ToJson()) + "\n";
            }
            log(string.Format("CallbackMessage - OnQueryFriendList: code={0}, FriendList={1}", code, str));
        }
        void OnQueryAvailablesInvitees(int code, JsonData data)
        {
            IList<AccountInfo> friendList = AccountInfo.ListFromJsonData(data);
            string str = string.Empty;
            foreach (AccountInfo fi in friendList)
            {
                str += (fi.toJsonData().ToJson()) + "\n";
            }
            log(string.Format("CallbackMessage - OnQueryAvailablesInvitees: code={0}, FriendList={1}", code, str));
        }
        void OnQueryMyAccount(int code, JsonData data)
        {
            AccountInfo ai = AccountInfo.fromJsonData(data);
            string str = ai.toJsonData().ToJson();
            log(string.Format("CallbackMessage - OnQueryMyAccounts: code={0}, FriendList={1}", code, str));
        }
        void OnApplyFriend(int code, bool result)
        {
            log(string.Format("CallbackMessage - OnApplyFriend: code={0}, msg={1}", code, result));
        }
        void OnIsDarenUpdated(int code, bool result)
        {
            log(string.Format("CallbackMessage - OnIsDarenUpdated: code={0}, msg={1}", code, result));
        }
        void OnReceivedNotification(int code, bool result)
        {
            log(string.Format("CallbackMessage - OnReceivedNotification: code={0}, msg={1}", code, result));
        }
        void OnShare(int code, bool result)
        {
            log(string.Format("CallbackMessage - OnShare: code={0}, msg={1}", code, result));
        }
        void OnExtendFuncCall(int code, string jsonStr)
        {
            log(string.Format("CallbackMessage - OnShare: code={0}, msg={1}", code, jsonStr));
        }
        void OnQueryRank(int code, JsonData data)
        {
            IList<AccountInfo> accountList = AccountInfo.ListFromJsonData(data);
            string str = string.Empty;
            foreach (AccountInfo fi in accountList)
            {
                str += (fi.toJsonData().ToJson()) + "\n";
            }
            log(string.Format("CallbackMessage - OnQueryRank: code={0}, FriendList={1}", code, str));
        }

        void OnQuerySkuDetails(int code, string jsonStr)
        {
            log(string.Format("CallbackMessage - OnQuerySkuDetails: code={0}, msg={1}", code, jsonStr));
            JsonData j = JsonMapper.ToObject(jsonStr);
            // jsonStr must be a JSON array. Only the "price" of its first element is read and
            // passed on as a string.
            string price = (string)j[0]["price"];
            NewGameManager.instance.OnGetLocalizedPrice(price);
        }

        void OnWebViewNativeCall(int code, string jsonStr)
        {
            log(string.Format("CallbackMessage - OnWebViewNativeCall: code={0}, msg={1}", code, jsonStr));
            JsonData j = JsonMapper.ToObject(jsonStr);
            // Any action other than "finish" is only logged.
            string action = (string) j["action"];
            
            // destroy our UI if survey finished
            if (action == "finish")
            {
                // Clearing questionUrl keeps the login flow from offering the same survey again.
                // SetQuestionStatus runs after the URL is cleared.
                NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_QUESTION_BUTTON);
                LoginManager.Instance.questionUrl = string.Empty;
                UnisdkManager.Instance.SetQuestionStatus();
            }
        }
        /// <summary>
        /// Every trace goes to the Unity console and, through SendMessageUpwards, to any
        /// "setMessage" method on this object or its parents. The default send options require a
        /// receiver, so Unity logs an error if none exists.
        /// </summary>
        void log(string msg)
        {
            Debug.Log(msg);
            SendMessageUpwards("setMessage", msg);
        }

        private void NT_NOTIFICATION_REGISTER()
        {
            Debug.Log("NT_NOTIFICATION_REGISTER");
            string str = "NT_NOTIFICATION_REGISTER\n";
            log(str);
        }

        /// <summary>
        /// The session value is shown only as "***" when set, or left blank, so it never reaches
        /// the log.
        /// </summary>
        private void NT_NOTIFICATION_LOGIN()
        {
            Debug.Log("NT_NOTIFICATION_LOGIN");
            string str = "NT_NOTIFICATION_LOGIN\n" +
                "UID:" + SdkU3d.getPropStr("UIN") + "\n" +
                "UserName:" + SdkU3d.getPropStr("USR_NAME") + "\n" +
                "Session:" + (string.IsNullOrEmpty(SdkU3d.getPropStr("SESSION")) ? "" : "***") + "\n";
            log(str);
        }

        private void NT_NOTIFICATION_LOGOUT()
        {
            Debug.Log("NT_NOTIFICATION_LOGOUT");
            string str = "NT_NOTIFICATION_LOGOUT\n";
            log(str);
        }

        private void NT_NOTIFICATION_CLOSE_MANAGERVIEW()
        {
            Debug.Log("NT_NOTIFICATION_CLOSE_MANAGERVIEW");
            string str = "NT_NOTIFICATION_CLOSE_MANAGERVIEW\n";
            log(str);
        }
        private void NT_NOTIFICATION_CLOSE_PAYVIEW()
        {
            Debug.Log("NT_NOTIFICATION_CLOSE_PAYVIEW");
            string str = "NT_NOTIFICATION_CLOSE_PAYVIEW\n";
            log(str);
        }
        private void NT_NOTIFICATION_CLOSE_PAUSEVIEW()
        {
            Debug.Log("NT_NOTIFICATION_CLOSE_PAUSEVIEWR");
            string str = "NT_NOTIFICATION_CLOSE_PAUSEVIEWR\n";
            log(str);
        }
        private void NT_NOTIFICATION_FINISH_INIT()
        {
            Debug.Log("NT_NOTIFICATION_FINISH_INIT");
            string str = "NT_NOTIFICATION_FINISH_INIT\n";
            log(str);
        }
        private void NT_NOTIFICATION_FINSIH_SHARE()
        {
            Debug.Log("NT_NOTIFICATION_FINSIH_SHARE");
            string str = "NT_NOTIFICATION_FINSIH_SHARE\n";
            log(str);
        }

    }
}
