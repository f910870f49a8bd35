// Stand-in for the BrivoRix SDK's SdkU3d (the SDK is not on this machine): the platform's sign-in
// and billing, kept here. It answers as the SDK does, on the next frame, with the JSON
// {"callbackType", "code", "data"} sent to OnSdkMsgCallback of the object named by
// setCallbackModule (of every active object that has it while none is named); code 0 is success.
// Sign-in succeeds at once for the local user "local". Billing answers unpaid: an order check
// fails and no order is paid, unless a test calls StandInSetPaid; the store promotes no product,
// unless a test calls StandInSetNoticeProduct. No server is reached.
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

namespace BrivoRix.Unity3d
{
    public static class SdkU3d
    {
        const int Ok = 0;
        const int Failed = 1;

        static readonly Dictionary<string, string> _props = new Dictionary<string, string>();
        static readonly Dictionary<string, float> _prices = new Dictionary<string, float>();
        static readonly List<NtOrderInfo> _checkedOrders = new List<NtOrderInfo>();
        static readonly List<string> _answers = new List<string>();
        static string _callbackModule;
        static string _noticeProduct;
        static bool _hasLogin;
        static int _lastOrder;

        static SdkU3d() { Reset(); }

        // A fresh SDK for a fresh world (Engine.Reset).
        internal static void Reset()
        {
            _props.Clear();
            _props["UDID"] = "local-device";
            _props["DEVICE_ID"] = "local-device";
            _prices.Clear();
            _checkedOrders.Clear();
            _answers.Clear();
            _callbackModule = "";
            _noticeProduct = "";
            _hasLogin = false;
            _lastOrder = 0;
        }

        // Sends the answers given before this frame (Engine.Step, at the frame's start).
        internal static void Deliver()
        {
            string[] due = _answers.ToArray();
            _answers.Clear();
            foreach (string json in due)
                foreach (GameObject go in Engine.AllObjects())
                    if (go.activeInHierarchy && (_callbackModule == "" || go.name == _callbackModule))
                        foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) Engine.Send(b, "OnSdkMsgCallback", json, true);
        }

        static void Answer(string callbackType, int code, JsonData data)
        {
            JsonData message = new JsonData();
            message["callbackType"] = callbackType;
            message["code"] = code;
            message["data"] = data;
            _answers.Add(message.ToJson());
        }

        public static void setCallbackModule(string gameObjectName) { _callbackModule = gameObjectName; }

        public static void init() { Answer("OnFinishInit", Ok, ""); }

        // Nothing is held that needs letting go.
        public static void exit() { }

        // This SDK has a user centre and no exit view of its own.
        public static bool hasFeature(string feature) { return feature == "FEATURE_HAS_MANAGER"; }

        public static string getPropStr(string key)
        {
            string value;
            return _props.TryGetValue(key, out value) ? value : "";
        }

        public static void setPropStr(string key, string value) { _props[key] = value; }
        public static void setPropInt(string key, int value) { _props[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static string getChannel() { return "local"; }
        public static string getPayChannel() { return "local"; }
        public static string getPlatform() { return "local"; }

        public static bool hasLogin() { return _hasLogin; }

        // Signs the local user in at once (there is no sign-in screen).
        public static void ntLogin()
        {
            _hasLogin = true;
            _props["UIN"] = "local";
            _props["USR_NAME"] = "local";
            _props["SESSION"] = "local-session";
            _props["SAUTH_JSON"] = "{\"uid\":\"local\",\"session\":\"local-session\"}";
            Answer("OnLoginDone", Ok, "");
        }

        public static void ntLogout()
        {
            _hasLogin = false;
            foreach (string key in new[] { "UIN", "USR_NAME", "SESSION", "SAUTH_JSON" }) _props.Remove(key);
            Answer("onLogoutDone", Ok, "");
        }

        // The SDK's own views have nothing to show here: each is left at once, and the SDK answers
        // as when the player leaves it.
        public static void ntOpenManager() { Answer("OnLeaveSdk", Ok, ""); }
        public static void ntShowDaren() { Answer("OnLeaveSdk", Ok, ""); }
        public static void ntOpenPauseView() { Answer("OnContinue", Ok, ""); }
        public static void ntOpenExitView() { Answer("OnExitView", Ok, ""); }

        // A web page needs the network, which is not here: nothing opens and nothing answers.
        public static void ntOpenWebView(string url) { }

        // The float button is the SDK's own overlay: nothing is drawn here.
        public static void ntSetFloatBtnVisible(bool visible) { }

        // No platform messages reach this machine.
        public static bool ntHasNotification() { return false; }

        public static void ntIsDarenUpdated() { Answer("OnIsDarenUpdated", Ok, false); }

        // Sharing goes through a social platform, which needs the network: it fails. (ShareInfo is
        // the game's own class, in its assembly, hence object here.)
        public static void ntShare(object shareInfo) { Answer("OnShare", Failed, false); }

        // Calls for the platform's servers (the game's telemetry): not reached here, only logged.
        public static void ntExtendFunc(string json) { Debug.Log("SdkU3d.ntExtendFunc " + json); }

        public static void regProduct(string productId, string productName, float price, int exchangeRatio)
        {
            _prices[productId] = price;
        }

        // The store's details of each product asked for, with its registered price (0 if none).
        public static void ntQuerySkuDetails(string skuType, string skuListJson)
        {
            JsonData productIds = JsonMapper.ToObject(skuListJson);
            JsonData details = new JsonData();
            details.SetJsonType(JsonType.Array);
            for (int i = 0; i < productIds.Count; i++)
            {
                float price;
                _prices.TryGetValue((string)productIds[i], out price);
                JsonData sku = new JsonData();
                sku["productId"] = (string)productIds[i];
                sku["type"] = skuType;
                sku["price"] = price.ToString("0.00", CultureInfo.InvariantCulture);
                details.Add(sku);
            }
            Answer("OnQuerySkuDetails", Ok, details.ToJson());
        }

        // Checks an order with the platform: it is paid only if its product was paid before
        // (StandInSetPaid); a paid order joins the checked orders.
        public static void ntCheckOrder(NtOrderInfo order)
        {
            if (string.IsNullOrEmpty(order.orderId)) order.orderId = "local-" + (++_lastOrder);
            float price;
            if (_prices.TryGetValue(order.productId, out price)) order.productCurrentPrice = price;
            bool paid = _checkedOrders.Exists(o => o.productId == order.productId);
            order.orderStatus = paid ? OrderStatus.OS_SDK_CHECK_OK : OrderStatus.OS_SDK_CHECK_ERROR;
            if (paid) _checkedOrders.Add(order);
            Answer("OnOrderCheck", paid ? Ok : Failed, order.ToJsonData());
        }

        // The orders checked as paid on this account: none until a test pays one.
        public static NtOrderInfo[] getCheckedOrders() { return _checkedOrders.ToArray(); }

        public static void removeCheckedOrders(string orderId) { _checkedOrders.RemoveAll(o => o.orderId == orderId); }

        // The product the platform's notice promotes at start ("" when none).
        public static string getNoticeProduct() { return _noticeProduct; }

        /// <summary>
        /// For tests only: the platform's notice promotes productId (it stays unpaid). Nothing in the
        /// game, the host or the stand-in calls this.
        /// </summary>
        public static void StandInSetNoticeProduct(string productId) { _noticeProduct = productId; }

        /// <summary>
        /// For tests only: the account has paid for productId, as an order for it checked OK. Nothing
        /// in the game, the host or the stand-in calls this.
        /// </summary>
        public static void StandInSetPaid(string productId)
        {
            NtOrderInfo order = new NtOrderInfo();
            order.orderId = "local-" + (++_lastOrder);
            order.productId = productId;
            order.orderStatus = OrderStatus.OS_SDK_CHECK_OK;
            _checkedOrders.Add(order);
        }
    }
}
