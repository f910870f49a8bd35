/*
 * Bridges Unity C# calls to Java methods on Android, plus a device-model check and an SDK price
 * query. Each bridged method uses javaUnity to choose a route. On one route it reads the hosting
 * activity from UnityPlayer and calls a named Java method on it. On the other it constructs a
 * fresh object of NATIVE_JAVA_CLASS and calls the same method name. Each wrapper is disposed by
 * its using block when the call ends, so no Java reference is kept between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class NativeFunctions{
    // IOS or Android
    private static string NATIVE_JAVA_CLASS="com.zenvalor.yume.NativeHandler";

    /// <summary>
    /// Chooses the route for every bridged call: true sends calls to the running activity, false
    /// sends them to a new instance of NATIVE_JAVA_CLASS.
    /// </summary>
    private static bool javaUnity=true;
    public static bool IsIphoneX()
    {
        // An exact, case-sensitive match on SystemInfo.deviceModel, so any model string not in
        // this list returns false.
        List<string> deviceList=new List<string>(){"iPhone10,3","iPhone10,6"};
        return deviceList.Contains(SystemInfo.deviceModel);
    }
    public static bool IsUsingARKit()
    {
        return false;
    }
    /// <summary>
    /// The text is passed unchanged to the Java method SavePhotoNotify, and the Java side decides
    /// how it is shown.
    /// </summary>
    public static void NativeNotify(string text){
        if (javaUnity){
            // The static currentActivity field of UnityPlayer gives the activity hosting the
            // player; both wrappers are released when their using blocks end.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    jo.Call("SavePhotoNotify",text);
                }
            }
        }else{
            // A new Java object is built on every call, so the class needs a no-argument
            // constructor and its instance state does not carry over between calls on this route.
            using (AndroidJavaObject jo = new AndroidJavaObject(NATIVE_JAVA_CLASS)){
                jo.Call("SavePhotoNotify",text);
            }
        }
    }
    /// <summary>
    /// Calls SavePhotoNotifyCustomTime with a String and a float; the Java method must accept
    /// exactly that signature or the call fails at run time.
    /// </summary>
    public static void NativeNotify(string text,float time){
        if (javaUnity){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    jo.Call("SavePhotoNotifyCustomTime",text,time);
                }
            }
        }else{
            using (AndroidJavaObject jo = new AndroidJavaObject(NATIVE_JAVA_CLASS)){
                jo.Call("SavePhotoNotifyCustomTime",text,time);
            }
        }
    }
    // 确认提示框
    public static void NativeConfirmNotify(string titleText,string contentText,string btnText){
        // The three strings are passed by position as title, content and button text, so their
        // order must match the Java ConfirmNotify parameters.
        if (javaUnity){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    jo.Call("ConfirmNotify",titleText,contentText,btnText);
                }
            }
        }else{
            using (AndroidJavaObject jo = new AndroidJavaObject(NATIVE_JAVA_CLASS)){
                jo.Call("ConfirmNotify",titleText,contentText,btnText);
            }
        }
    }
    // 显示评价框
    public static void RequestReview(){
        
    }
    // 是否安装了某app
    public static bool IsPlatformInstalled(string platform){
        return false;
    }

    // 分享到FB
    public static void FacebookShare(string path){
        
    }
    public static bool IsFacebookInstalled(){
        return false;
    }
    // 获取相机、图库访问权限
    public static int GetCameraAccess(){
        // Returns whatever int the Java getCameraAccess reports, and the Java side gives the
        // values their meaning; returning from inside the using blocks still disposes both
        // wrappers.
        if (javaUnity){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    return jo.Call<int>("getCameraAccess");
                }
            }
        }else{
            using (AndroidJavaObject jo = new AndroidJavaObject(NATIVE_JAVA_CLASS)){
                return jo.Call<int>("getCameraAccess");
            }
        }
    }
    /// <summary>
    /// Only starts the request and returns nothing, so a caller must call GetCameraAccess later to
    /// learn the outcome.
    /// </summary>
    public static void CameraAccessRequest(){
        if (javaUnity){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    jo.Call("aruRequestCamera");
                }
            }
        }else{
            using (AndroidJavaObject jo = new AndroidJavaObject(NATIVE_JAVA_CLASS)){
                jo.Call("aruRequestCamera");
            }
        }
    }
    /// <summary>
    /// Works like GetCameraAccess, but for the photo library; the int values are defined by the
    /// Java method.
    /// </summary>
    public static int GetPhotoLibraryAccess(){
        if (javaUnity){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    return jo.Call<int>("getPhotoLibraryAccess");
                }
            }
        }else{
            using (AndroidJavaObject jo = new AndroidJavaObject(NATIVE_JAVA_CLASS)){
                return jo.Call<int>("getPhotoLibraryAccess");
            }
        }
    }

    // 保存照片至图库
    public static bool SavePhoto(string path){
        return false;
    }
    /// <summary>
    /// Builds a one-element JSON array from PurchaseManager.ProductId, in the form ["&lt;id&gt;"],
    /// and hands it to the SDK query with the "inapp" type; nothing is returned here.
    /// </summary>
    public static void GetLocalizedPrice(string productID){
        // 多语言版本查询
        string skuListJson = "[\"" + PurchaseManager.ProductId + "\"]";
        BrivoRix.Unity3d.SdkU3d.ntQuerySkuDetails("inapp", skuListJson);
    }
    /// <summary>
    /// Like CameraAccessRequest, this only triggers the request; GetPhotoLibraryAccess reads the
    /// result afterwards.
    /// </summary>
    public static void PhotoLibraryAccessRequest(){
        if (javaUnity){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    jo.Call("aruRequestPhotoLibrary");
                }
            }
        }else{
            using (AndroidJavaObject jo = new AndroidJavaObject(NATIVE_JAVA_CLASS)){
                jo.Call("aruRequestPhotoLibrary");
            }
        }
    }
    /// <summary>
    /// Runs the Java aruRequestAll method; the Java side decides which permissions it covers.
    /// </summary>
    public static void AllAccessRequest(){
        if (javaUnity){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    jo.Call("aruRequestAll");
                }
            }
        }else{
            using (AndroidJavaObject jo = new AndroidJavaObject(NATIVE_JAVA_CLASS)){
                jo.Call("aruRequestAll");
            }
        }
    }
    /// <summary>
    /// The float goes to the Java ShowToast unchanged on whichever route javaUnity selects.
    /// </summary>
    public static void ShowToast(string text,float time){
        // time>0为长时间，否则短时间
        if (javaUnity){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    jo.Call("ShowToast",text,time);
                }
            }
        }else{
            using (AndroidJavaObject jo = new AndroidJavaObject(NATIVE_JAVA_CLASS)){
                jo.Call("ShowToast",text,time);
            }
        }
    }
}
