/*
 * Implements IAr on InsightAR with ARCore as the preferred SDK. Start caches the camera and anchor
 * manager and runs GetSettings on ArInstance's coroutine host. GetSettings copies config.txt into
 * persistent storage and builds the settings. Update does nothing until that finishes, then starts
 * AR once, binds the camera, hooks onBeforeRender and ticks the interface each frame. OnDestroy
 * undoes this.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.XR;
using InsightAR;

public class DJAndroidArInterface: IAr

{

    #region define

    public const string AR_CONFIG_FILE_NAME      = "config.txt";

    #endregion


    private static DJAndroidArInterface _instance = null;               //声明一个私有字段，是该类本身的一个静态对象属性



    #region private field

    private InsightARAnchorManager _arAnchorManager;

    private Camera                  _mainCam;

    private InsightARSettings _setting;

    private bool _isRunningAR;

    private bool _enable;

    private bool _settingDone;

    private bool _startARDone;

    #endregion

    /// <summary>
    /// Private, so Instance is the only way to get an object.
    /// </summary>
    private DJAndroidArInterface()
    {

    }

    public static DJAndroidArInterface Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DJAndroidArInterface();
                var arCoreLifecycle = GoogleARCoreInternal.LifecycleManager.Instance;                    //获取lifeycyle得到单例对象
                string str =  arCoreLifecycle.ToString();
            }

            return _instance;
        }
    }

    public void RegisterPlanePrefab(GameObject obj)
    {
        InsightARUtility.InitializePlanePrefab(obj);
    }

    /// <summary>
    /// Existing plane objects are deactivated rather than destroyed.
    /// </summary>
    public void HideAnchorPlane()
    {
        InsightARUtility.InitializePlanePrefab(null);
        var planes = _arAnchorManager.GetCurrentPlaneAnchors();
        for (int i = 0; i < planes.Count; i++)
        {
            planes[i].gameObject.SetActive(false);
        }
        
    }

    public int AnchorCount()
    {
        return _arAnchorManager.GetCurrentPlaneAnchors().Count;
    }

    /// <summary>
    /// Builds a fresh list on each call, in the anchor manager's order.
    /// </summary>
    public void GetPlanePrefabList(out List<GameObject> planeList)
    {
        planeList = new List<GameObject>();
        var planes = _arAnchorManager.GetCurrentPlaneAnchors();
        for (int i = 0; i < planes.Count; i++)
        {
            planeList.Add(planes[i].gameObject);
        }
    }

    public void SetCameraClipPlanes(float nearZ ,float farZ)
    {
    }

    public void ResetAnchor(GameObject obj)
    {
        _arAnchorManager.Destroy();
        InsightARUtility.InitializePlanePrefab(obj);
    }

    public bool IsTrackingLimit()
    {
        var insightar = InsightARInterface.GetInterface();
        return insightar.CurrentState == InsightARState.InsightARState_Track_Limited;
    }

    public void Start()
    {

        _mainCam = Camera.main;

        _arAnchorManager = InsightARAnchorManager.Inst;

        _enable = true;
        _settingDone = false;
        _startARDone = false;
        _isRunningAR = false;

        // Runs on ArInstance, which must already have been through Awake; ArInstance.Start
        // satisfies this.
        ArInstance.CallCoroutine(GetSettings());
      
    }

    #region AnchorManager callback

    private void OnPlaneAdded(InsightARPlaneAnchor plane)
    {
        GameObject newPlane = InsightARUtility.CreatePlaneInScene(plane);
    }

    private void OnPlaneUpdated(InsightARPlaneAnchor plane)
    {
        // GameObject.Find searches only active objects by name, so a plane deactivated by
        // HideAnchorPlane is not found here.
        GameObject newPlane = GameObject.Find(plane.identifier);
        InsightARUtility.UpdatePlaneWithAnchorTransform(newPlane, plane);
    }

    private void OnPlaneRemoved(InsightARPlaneAnchor plane)
    {
        GameObject newPlane = GameObject.Find(plane.identifier);
        UnityEngine.Object.Destroy(newPlane);
    }


    #endregion


    public void OnDestroy()
    {
        // The anchor manager is torn down even if AR never started.
        _arAnchorManager.Destroy();

        if (_isRunningAR == true)
        {
            InsightARInterface.GetInterface().StopAR();
            Application.onBeforeRender -= OnBeforeRender;
        }

    }

    public void Update()
    {
        // Waits for GetSettings, which spends at least one frame on the web request.
        if (!_settingDone)
        {
            return;
        }
        if (!_startARDone)
        {         
            // One-time start: begin AR with the built settings, bind the main camera, and hook
            // onBeforeRender so the AR background updates before each render.
            InsightARInterface.GetInterface().StartAR(_setting);
            _isRunningAR = true;
            if (_isRunningAR)
            {
                InsightARInterface.GetInterface().SetupCamera(_mainCam);
                Application.onBeforeRender += OnBeforeRender;
            }
            else
            {
                _enable = false;
            }

            _startARDone = true;
        }


        if (!_isRunningAR || !_enable)
        {
            return;
        }

        InsightARInterface.GetInterface().Update();
    }

    /// <summary>
    /// Returns true only if a running session was actually stopped.
    /// </summary>
    bool StopAR()
    {
        if (!_isRunningAR)
        {
            return false;
        }

        InsightARInterface.GetInterface().StopAR();
        _isRunningAR = false;
        return true;
    }

    /// <summary>
    /// Does nothing when AR isn't running.
    /// </summary>
    public void ResetAR()
    {
        if (!_isRunningAR)
        {
            return;
        }
        InsightARInterface.GetInterface().ResetAR();
        _isRunningAR = true;
    }

    // Disable ARVideo
    public void DisableARVideo()
    {
        InsightARInterface.GetInterface().TurnOnOffARBackground(false);
    }

    // Enable ARVideo
    public void EnableARVideo()
    {
        InsightARInterface.GetInterface().TurnOnOffARBackground(true);
    }


    public void OnPreRender()
    {

    }



    public IEnumerator GetSettings()                     //用于获取配置文档，文档里包含模型跟踪设置，包含在StreamingAssets下
    {
        // StreamingAssets can sit inside the Android package, so it is read through
        // UnityWebRequest and written out to the writable persistent folder.
        string tConfigPath = Path.Combine(Application.persistentDataPath, AR_CONFIG_FILE_NAME);
        string streamConfigPath = Path.Combine(Application.streamingAssetsPath, AR_CONFIG_FILE_NAME);
          
        UnityWebRequest www = UnityWebRequest.Get(streamConfigPath);
        yield return www.SendWebRequest();
        string result = www.downloadHandler.text;
        // A failed read is reported and leaves the config file as it was.
        if (string.IsNullOrEmpty(www.error))
            File.WriteAllText(tConfigPath, result);
        else
            Debug.Log("config file can not read: " + www.error);
        www.Dispose();

        // Only logged; the settings are still built and _settingDone still set.
        if (!File.Exists(tConfigPath))
        {
            Debug.Log("config file can not create: " + tConfigPath);
        }

        Debug.Log("config file path: " + tConfigPath);

        // The ARCore session config comes from the scene's ArInstance inspector field.
        var _arCoreSessionConfig = ArInstance.ParamInst.ArCoreSessionConfig;

        // configPath is the folder holding config.txt, not the file itself.
        _setting = new InsightARSettings()
        {
            preferARSDK_type = AR_SDK_TYPE.ARCORE,
            config = _arCoreSessionConfig,
            configPath = Application.persistentDataPath,
        };


        _settingDone = true;                                   // set read file done
    }

    /// <summary>
    /// Hooked in Update once AR starts and unhooked in OnDestroy.
    /// </summary>
    void OnBeforeRender()
    {
        if (_isRunningAR)
        {
          
               InsightARInterface.GetInterface().UpdateARBackground();
           
        }
    }
}
