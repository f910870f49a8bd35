/*
 * Fits a UI canvas to a camera found by the name "UICamera" and, for objects flagged as HoloKit
 * UI, switches it between world space at a reduced scale and camera screen space at its base
 * scale. Start subscribes the two mode handlers to events on the shared HoloModeSwitch, caches the
 * RectTransform and Canvas, then runs InitSetting. OnDestroy unsubscribes the handlers. Both
 * handlers scale from the same recorded base scale.
 */
using UnityEngine;

public class UIObject : MonoBehaviour
{
    public bool _isHoloKitUI;

    public float HoloModeScaleFactor = 0.0075f;

    private Vector3 _initScale;

    private RectTransform _rTransform;

    private Canvas _canvas;

    private Camera _uiCam;
    
    // Start is called before the first frame update
    void Start()
    {
        if (_isHoloKitUI)
        {
            HoloModeSwitch.Instance.OpenHoloKitModeAction += OpenHoloKitMode;
            HoloModeSwitch.Instance.CloseHoloKitModeAction += CloseHoloKitMode;
        }

        _rTransform = this.gameObject.GetComponent<RectTransform>();
        // Zero means no base scale is recorded yet. The first mode handler to run stores the
        // current localScale, so repeated switches never compound the factor.
        _initScale = Vector3.zero;
        
        _canvas = this.gameObject.GetComponent<Canvas>();
        
        InitSetting();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void InitSetting()
    {
        // first convert to UI layer
        this.gameObject.layer = LayerMask.NameToLayer("UI");
        
        // get the UI camera
        GameObject uiCamObj = GameObject.Find("UICamera");
        if (uiCamObj == null)
        {
            Debug.LogError("can not find UI camera");
            // Returning early leaves the canvas render mode and world camera as they were, and
            // skips the HoloKit scaling below.
            return;
        }

        _uiCam = uiCamObj.GetComponent<Camera>();
        if (_uiCam == null)
        {
            Debug.LogError("Miss the camera component");
            return;
        }
        
        // set the camera as the world camera
        _canvas.renderMode = RenderMode.ScreenSpaceCamera;
        _canvas.worldCamera = _uiCam;
        
        // set the scale
        if (_isHoloKitUI && HoloModeSwitch.Instance.InHoloKitMode)
        {
            // Applies the mode if it was already on before this object subscribed, since that
            // event will not fire again.
            OpenHoloKitMode();
        }
    }

    private void OnDestroy()
    {
        if (_isHoloKitUI)
        {
            HoloModeSwitch.Instance.OpenHoloKitModeAction -= OpenHoloKitMode;
            HoloModeSwitch.Instance.CloseHoloKitModeAction -= CloseHoloKitMode;
        }
    }

    private void OpenHoloKitMode()
    {
        if (!_isHoloKitUI)
        {
            return;
        }
        
        _canvas.renderMode = RenderMode.WorldSpace;
        
        // set the scale
        if (_initScale == Vector3.zero)
        {
            _initScale = _rTransform.localScale;
        }
        
        // For example, a base scale of (1,1,1) times the default 0.0075 gives 0.0075 per axis, or
        // 0.00675 on iPhone X.
        Vector3 newScale = _initScale * HoloModeScaleFactor;

        if (NativeFunctions.IsIphoneX())
        {
            newScale *= 0.9f;
        }

        _rTransform.localScale = newScale;
    }

    private void CloseHoloKitMode()
    {
        if (!_isHoloKitUI)
        {
            return;
        }
        
        _canvas.renderMode = RenderMode.ScreenSpaceCamera;

        _canvas.worldCamera = _uiCam;
        
        // set the scale
        if (_initScale == Vector3.zero)
        {
            _initScale = _rTransform.localScale;
        }
        
        // Restores the recorded base scale, undoing the world-space shrink.
        Vector3 newScale = new Vector3(_initScale.x, _initScale.y, _initScale.z);
        _rTransform.localScale = newScale;
    }
}
