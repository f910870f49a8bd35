/*
 * Places the level's root object at an anchor in front of the camera and manages its rotation.
 * SceneLoadRequest sets the skybox and, on the first load after Start or Reset, fixes the anchor
 * by raycasting from the screen centre. It then moves and turns the object named root and runs
 * level setup in GameManager. Rotation is either an animated turn started by RotateSceneRequest
 * and advanced in Update, or an immediate swipe turn through DoRotateScene(float). SceneDestroy
 * destroys the root and asks GameManager for the next scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 加载与拖动场景，删除场景
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public List<GameObject> _scenePrefabList;
    public float _rotateSceneSpeed = 105;
    public int _levelId;
    private bool _sceneIsLoaded;
    private GameObject _curSceneObj;

    private Vector3 _anchorPos;
    private Vector3 _anchorRotation;
    private bool _findAnchor;
    public float DefaultAnchorDistance = 0.5f;

    public bool EnableSlide;
    private float _totalRotateAngle;
    private float _targetRotateAngle;
    private bool _isSceneRotating;

    private static SceneLoader _instance;
    public static SceneLoader Instance
    {
        get
        {
            // If no component has registered yet, the scene's loader is looked up.
            if(_instance == null)
                _instance = FindObjectOfType<SceneLoader>();
            return _instance;
        }
    }


    void Awake()
    {
        // A second loader destroys its own GameObject, so Instance keeps pointing at the first
        // one.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    /// <summary>
    /// 设置天空盒，确定锚点后将关卡场景放到锚点位置。
    /// </summary>
    /// <param name="level">Level.</param>
    public void SceneLoadRequest(int level)
    {
        _sceneIsLoaded = false;
        _levelId = level;

        // Levels above 101 use skybox index 1; 101 and below use 0.
        int skyindex = level > 101 ? 1 : 0;
        SkyboxController.Instance.SetSkybox(skyindex);

        //set屏幕常亮
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // A zero anchor means none has been found since Start or Reset, so later loads reuse the
        // first anchor and yaw rather than raycasting again.
        if (_anchorPos == Vector3.zero)
        {
            _anchorPos = GetRayHit();
            // Only the camera's yaw is kept, so the level turns to face the camera's heading but
            // stays upright.
            _anchorRotation.y = Camera.main.transform.rotation.eulerAngles.y;
            _findAnchor = true;
        }

        InstantiateScene(_anchorPos);
    }

    public void SceneDestroy()
    {
        DoGameplayDestroy();
    }

    /// <summary>
    /// Refresh All Scene State When Enter New Level
    /// </summary>
    void Start()
    {
        _sceneIsLoaded = true;
        _findAnchor = false;

        _anchorPos = Vector3.zero;
        _anchorRotation = Vector3.zero;
        _isSceneRotating = false;
        EnableSlide = true;
        Application.targetFrameRate = 30;
    }

    public void Reset()
    {
        _sceneIsLoaded = true;
        _findAnchor = false;
        _anchorPos = Vector3.zero;
        _anchorRotation = Vector3.zero;
    }



    /// <summary>
    /// 将场景根物体放到锚点位置，并朝向相机方向
    /// </summary>
    /// <param name="pos">Position.</param>
    private void InstantiateScene(Vector3 pos)
    {

        //如果场景文件在编辑器主动创建，则与ID无关
        _curSceneObj = GameObject.Find("root");
        // A level without a root is only logged; it is not placed, and the load goes on.
        if (_curSceneObj  == null)
            Debug.Log("##############No Root In This Level@@@@@@@@@@@@@");
        else
        {
            _curSceneObj.transform.position = pos;
            // The anchor yaw is added to the root's own authored rotation rather than replacing
            // it.
            _curSceneObj.transform.rotation = Quaternion.Euler(_curSceneObj.transform.rotation.eulerAngles + _anchorRotation);

            SceneData sceneData = _curSceneObj.GetComponent<SceneData>();
            if (sceneData == null)
                Debug.Log("##############No Scene Data In This Level@@@@@@@@@@@@@");
        }
        _sceneIsLoaded = true;
        DoGameplayLoad();
    }

    void DoGameplayLoad()
    {
        LoadGameplayCallback();
    }

    void DoGameplayDestroy()
    {
        DestroyGameplayCallback();
    }

    /// <summary>
    ///响应级联，设置关键物体
    /// </summary>
    void LoadGameplayCallback()
    {
        // Gameplay setup runs only for ids 1 to 99; 0 and ids of 100 or more skip key objects,
        // triggers, subtitles and BGM.
        if(_levelId != 0 && _levelId < 100)
        {
            GameManager.instance.onSetKeyObjects();
            GameManager.instance.OnSetTriggerObjects();
            GameManager.instance.curLevelManager.LoadSubtitleCreate();

            //BGM开始播放
            GameManager.instance.SetBGM(_levelId);
        }
    }

    void DestroyGameplayCallback()
    {
        Destroy(_curSceneObj);
        GameManager.instance.LoadNextScene();
    }

    void Update()
    {
        if(_isSceneRotating)
            DoRotateScene();
    }

    /// <summary>
    /// Gets the ray hit.
    /// </summary>
    /// <returns>The ray (hit)'s point</returns>
    public Vector3 GetRayHit()
    {
        Camera curCam = Camera.main;
        Vector2 startPos = new Vector2(Screen.width / 2, Screen.height / 2);
        Ray cameraRay = curCam.ScreenPointToRay(startPos);
        RaycastHit hit;

        // The mask leaves out the ScanPlane layer and the ray reaches only 2 units. With no hit,
        // the anchor is placed DefaultAnchorDistance along the camera's forward, 0.5 units by
        // default.
        int layerMask = ~(1 << LayerMask.NameToLayer("ScanPlane"));
        if (Physics.Raycast(cameraRay, out hit, 2, layerMask))
        {
            return hit.point;
        }
        else
        {
            return curCam.transform.position + DefaultAnchorDistance * curCam.transform.forward.normalized;
        }
    }

    public bool getSceneLocation(out Vector3 location)
    {
        // Reports the anchor only once SceneLoadRequest has computed one; otherwise the out value
        // is zero and the result is false.
        if(_findAnchor == false)
        {
            location = Vector3.zero;
            return false;
        }
        location = _anchorPos;
        return true;
    }

    /// <summary>
    /// Rotates the scene request.
    /// </summary>
    /// <param name="angle">旋转角度</param>
    public void RotateSceneRequest(float angle)
    {

        // A request made while a rotation is running is ignored, not queued.
        if (_isSceneRotating == false)
        {
            _totalRotateAngle = 0;
            _targetRotateAngle = angle;
            _isSceneRotating = true;
        }
    }

    /// <summary>
    /// 由Update触发调用
    /// 旋转结束后,设置为false
    /// </summary>
    private void DoRotateScene()
    {
        // At the default 105 degrees per second, a 90 degree request ends after about 0.86 s. The
        // step is not clamped, so the last frame can pass the target slightly.
        float rotateDeltaThisFrame = Time.deltaTime * _rotateSceneSpeed;

        if (_targetRotateAngle > 0)
        {
            _curSceneObj.transform.Rotate(new Vector3(0, rotateDeltaThisFrame, 0));
            _totalRotateAngle += rotateDeltaThisFrame;

            if (_totalRotateAngle >= _targetRotateAngle)
            {
                _isSceneRotating = false;
            }
        }
        else
        {
            // A zero or negative target turns the other way, with the total counting down toward
            // it.
            _curSceneObj.transform.Rotate(new Vector3(0, -rotateDeltaThisFrame, 0));
            _totalRotateAngle -= rotateDeltaThisFrame;
            if (_totalRotateAngle <= _targetRotateAngle)
            {
                _isSceneRotating = false;
            }
        }
    }

    public void DoRotateScene(float angle)
    {
        // Swipe turns apply at once and only while EnableSlide is true, which Start sets.
        if(EnableSlide)
            _curSceneObj.transform.Rotate(new Vector3(0, angle, 0));
    }
}
