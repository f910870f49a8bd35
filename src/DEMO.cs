/*
 * A touch test screen for the SDK. Awake sizes the buttons from the screen width, sets the SDK
 * properties, registers one product and names the callback module, and only then calls init. OnGUI
 * draws one button per label in btn and runs the delegate at the same index in fun, so the two
 * arrays must keep the same length and order. Output goes to the static msg shown in a side label;
 * setMessage adds to it, and some actions replace or clear it. Update turns Escape or Home into
 * the exit view or a quit.
 */
using UnityEngine;

using NgSdk = BrivoRix.Unity3d.SdkU3d;
using NgPayment = BrivoRix.Unity3d.Payment;

public class DEMO : MonoBehaviour
{
	/// <summary>
	/// Shape shared by every entry in fun: no arguments and no result, so SDK calls and the local
	/// static helpers can sit in one array.
	/// </summary>
	private delegate void funD();
	private static string goodsid = "1";
	private static NgPayment payment;

	private static string msg = "Hello World";
	public GUISkin MyGUISkin;
		
	private float btnW = 200;
	private float btnH = 50;
	
	private funD[] fun = {
		NgSdk.ntLogin,
		NgSdk.ntLogout,
		showFloatBtn,
		hideFloatBtn,
		NgSdk.ntOpenPauseView,
		NgSdk.ntOpenManager,
		checkOrder,
		finishedOrders,
		clearOrdersList,
		openExitView,
		NgSdk.ntShowDaren,
		NgSdk.ntIsDarenUpdated,
		hasNotification,
		openGMView,
		share,
		clearLog,
	};
	
	private string[] btn = {
		"Login",
		"Logout",
		"ShowFloatBtn",
		"HideFloatBtn",
		"PauseView",
		"ManagerView",
		"CheckOrder",
		"FinishedOrders",
		"ClearOrdersList",
		"OpenExitView",
		"ShowDaren",
		"IsDarenUpdated",
		"HasNotification",
		"OpenGMView",
		"NgShare",
		"ClearLog",
	};
	
	

	void Awake() {
		btnW = Screen.width / 3.5f;
		btnH = btnW / 3;
		
		NgSdk.setPropStr("JF_GAMEID", "YOUR_GAME_ID");		// your game id
		NgSdk.setPropStr("JF_OPEN_LOG_URL", "http://203.0.113.10:9999/save_log");
		NgSdk.setPropStr("JF_PAY_LOG_URL", "http://203.0.113.10:9999/pay_log");
		NgSdk.setPropStr("JF_LOG_KEY", "YOUR_JF_LOG_KEY");
		NgSdk.setPropInt("UNISDK_JF_GAS3", 1);
		NgSdk.setPropStr("UNISDK_CREATEORDER_URL", "https://testsdk.example/game/sdk/create_order");
		NgSdk.setPropStr("UNISDK_QUERYORDER_URL", "https://testsdk.example/game/sdk/query_order");
		
		NgSdk.regProduct(goodsid, "game_coin", 1, 100);

		NgSdk.setCallbackModule("RObj");  
			
		Debug.Log("====ntInit====");
		  
		NgSdk.init();
	}

	void Update() {
		// When the SDK offers its own exit view, that view handles the exit. Otherwise the SDK is
		// shut down before the application quits.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home)) {
			if (NgSdk.hasFeature("FEATURE_EXIT_VIEW")) {
				NgSdk.ntOpenExitView();
			}else{
				// game exit
				NgSdk.exit();
				Application.Quit();
			}
		}
	}

	void OnGUI () {
		GUI.skin = MyGUISkin;

        for (int i = 0; i < btn.Length; i++)
        {
            // Screen.width / 100 is integer division and serves as the margin. With btnW =
            // Screen.width / 3.5, a 1050-pixel-wide screen gives a margin of 10, btnW 300 and btnH
            // 100, so button i sits at y = 10 + i * 110 and button 2 sits at 230.
            if (GUI.Button(new Rect(Screen.width / 100, Screen.width / 100 + i * (Screen.width / 100 + btnH), btnW, btnH), btn[i]))
                fun[i]();
        }
		
		// The label starts to the right of the buttons: x = 10 * 4 + 300 = 340 at 1050 wide. It
		// fills the rest of the width and height, less the margins.
		GUI.Label(new Rect(Screen.width/100*4 + btnW, Screen.width/100*2, Screen.width - Screen.width/100*5 - btnW, Screen.height - Screen.width/100*4), msg);
	}
	
	public void setMessage(string _msg) {
		// The newest message goes on top, with the existing text below it.
		msg = _msg + "\n" + msg;
	}
	
	private static void showFloatBtn() {
		NgSdk.ntSetFloatBtnVisible(true);
	}
	       
	private static void hideFloatBtn() {
		NgSdk.ntSetFloatBtnVisible(false);
	}
	
	private static void checkOrder() {
		if(!NgSdk.hasLogin())
		{
			Debug.Log("You hasn't login");
			return;
		}
		
		NgSdk.setPropStr("USERINFO_UID", "1234567");
		BrivoRix.Unity3d.NtOrderInfo orderInfo = new BrivoRix.Unity3d.NtOrderInfo();
		orderInfo.productId = goodsid;
		orderInfo.orderDesc = "game_coin";
		NgSdk.ntCheckOrder(orderInfo);
	}
	
	private static void finishedOrders() {
		BrivoRix.Unity3d.NtOrderInfo[] finishedOrders = NgSdk.getCheckedOrders();
		// Replaces the log instead of adding to it; with no checked orders, the label ends up
		// empty.
		msg = string.Empty;
		foreach (BrivoRix.Unity3d.NtOrderInfo orderInfo in finishedOrders)
        {
			msg += "OrderId:" + orderInfo.orderId + "\n" + "reciecpt:" + orderInfo.transactionReceipt + "\n";
		}
		Debug.Log("finishedOrders: " + msg);
	}
	
	private static void clearOrdersList() {
		BrivoRix.Unity3d.NtOrderInfo[] finishedOrders = NgSdk.getCheckedOrders();
		foreach (BrivoRix.Unity3d.NtOrderInfo orderInfo in finishedOrders) {
			NgSdk.removeCheckedOrders(orderInfo.orderId);
		}
	}
	
	private static void openExitView() {
		if (NgSdk.hasFeature("FEATURE_EXIT_VIEW")) {
			NgSdk.ntOpenExitView();
		}else{
			// game exit
			NgSdk.exit();
			Application.Quit();
		}
	}

	private static void openGMView() {
	}
	
	private static void hasNotification() {
		bool isHasNotification = NgSdk.ntHasNotification();
		
		if (isHasNotification) {
			Debug.Log("You has Notification");
		}else{
			Debug.Log("You hasn't Notification");
		}
	}
	
	private static void share() {
		BrivoRix.Unity3d.ShareInfo shareInfo = new BrivoRix.Unity3d.ShareInfo();
		// Android and other platforms describe the share with different fields. The link, title
		// and texts set below are common to both.
		if (Application.platform == RuntimePlatform.Android) {
			shareInfo.shareType = "TYPE_LINK";
    		shareInfo.shareChannel = 102; // 102表示微信朋友圈
		}else{
			shareInfo.shareType = "0"; // 图文分享
			shareInfo.shareCommunity = "Weixin";
		}
		
    	shareInfo.link = "http://www.baidu.com";
    	shareInfo.title = "hello";
    	shareInfo.desc = "hello world.";
		shareInfo.text = "hi, chiken....";
    	NgSdk.ntShare(shareInfo);
	}
	
	private static void clearLog() {
		msg = string.Empty;
	}
}
