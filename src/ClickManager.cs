/*
 * Reads player input each frame and routes it to the game. A mouse or tap press that hits a
 * ClickTargetObject starts a timer; a release within _mouseClickDuration casts a new ray and
 * dispatches on the hit target's type to level selection, mechanism choice, a cutscene or item
 * collection. OnHoloKitClick does the same dispatch from a ray along the current eye center's
 * forward direction, with no timing check. Touch drags track one finger and rotate the scene once
 * it has moved far enough. Click effects are queued with their spawn time and destroyed about a
 * second later by GameplayMonitor, which keeps running even while input is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HoloKit;

public class ClickManager : MonoBehaviour {

    public Camera _cam;
    private float _mouseDownTime;
    public float _mouseClickDuration = 0.2f;

    public GameObject _clickEffect1;
    public GameObject CollectItemEffect;

    private Queue<KeyValuePair<GameObject, float>> _clickEffectQue;

    private int _fingerId;
    private Vector2 _touchBegin;
    private bool _isSliding;
    /// <summary>
    /// In screen pixels, measured as straight-line distance from where the tracked finger went
    /// down.
    /// </summary>
    private const float SLIDE_DIST_THRESHOLD = 70.0f;
    /// <summary>
    /// Degrees of scene rotation per pixel of horizontal finger movement, passed with a negative
    /// sign.
    /// </summary>
    private const float SLIDE_SPEED = 0.5f;

    private bool _enableControl;

    private static ClickManager _instance;
    public static ClickManager Instance {
        get { return _instance; }
    }

    void Awake() {
        // Unlike the other managers, any existing instance wins. Instance does not search the
        // scene, so it stays null until an Awake has run.
        if (_instance != null) {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start () {
		if (_cam == null) {
            _cam = Camera.main;
        }

        // Minus one means no press is pending, so a release without a matching press is ignored.
        _mouseDownTime = -1;
        _clickEffectQue = new Queue<KeyValuePair<GameObject, float>>();
        _fingerId = -1;
        _isSliding = false;
        _enableControl = true;
	}
	
	// Update is called once per frame
	void Update () {
        if (_enableControl) {
            ClickMonitor();
            SlideMonitor();
        }
        // Outside the control check so effects spawned before DisableControl still expire.
        GameplayMonitor();
    }

    void DoSlide(int direction) {
        if (GameManager.instance.curLevel == 6) {
            // On level 6, a slide drives the mechanism with id 16 in the given direction instead
            // of rotating the scene.
            GameManager.instance.onDragMechanism(16, direction);
        } else {
            // The direction is scaled to a quarter turn, so 1 requests 90 and -1 requests -90.
            SceneLoader.Instance.RotateSceneRequest(direction * 90);
        }
    }

    void SlideMonitor() {
        foreach (var t in  Input.touches) {
            if (t.phase == TouchPhase.Began) {
                // Only the first finger down is tracked. Other fingers are ignored until that one
                // ends or is cancelled.
                if (_fingerId == -1) {
                    _fingerId = t.fingerId;
                    _touchBegin = t.position;
                }
            } else if (t.phase == TouchPhase.Moved) {
                if (t.fingerId == _fingerId) {
                    if (_isSliding) {
                        // Example: a finger moving 20 pixels right in a frame rotates the scene by
                        // -10.
                        SceneLoader.Instance.DoRotateScene(-SLIDE_SPEED * t.deltaPosition.x);
                    } else {
                        // Movement before the threshold is crossed is not applied; once crossed,
                        // sliding stays on until the finger lifts.
                        if ((t.position - _touchBegin).magnitude > SLIDE_DIST_THRESHOLD) {
                            _isSliding = true;
                        }
                    }
                }
            } else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
                if (t.fingerId == _fingerId) {
                    // Frees tracking so the next finger to go down can start a new slide.
                    _fingerId = -1;
                    _isSliding = false;
                }
            }
        }
    }

    void ClickMonitor() {
        // Release is handled before press within a frame, so a release always uses the press time
        // from an earlier frame.
        if (Input.GetMouseButtonUp(0)) {
            // Example: pressed at 3.00 and released at 3.15 gives 0.15, which is within 0.2, so it
            // counts as a click; a release at 3.30 is dropped. The target is whatever the release
            // ray hits; the press only needed to hit some ClickTargetObject.
            if (_mouseDownTime >= 0 && Time.time - _mouseDownTime <= _mouseClickDuration) {
                //raycast
                Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit)) {
                    ClickTargetObject ct = hit.collider.gameObject.GetComponent<ClickTargetObject>();
                    if (ct != null) {
                        switch(ct.type) {
                            //lock the bug
                            case ClickTargetObject.ClickTargetType.LevelSelector:
                                // Level selectors show the same effect as mechanisms.
                                GameplayOnClick(hit.point, ray.direction, ClickTargetObject.ClickTargetType.MmechanismObj);
                                LevelSelectManager.Instance.OnSelectLevel(ct.id);
                                break;
                            //end of lock the bug
                            case ClickTargetObject.ClickTargetType.MmechanismObj:
                                GameplayOnClick(hit.point, ray.direction, ClickTargetObject.ClickTargetType.MmechanismObj);
                                // Mechanism choices go to the new mechanism manager while
                                // NewGameManager is active, otherwise to GameManager.
                                if (NewGameManager.instance.gameObject.activeInHierarchy) {
                                    NewMechanismManager.instance.ChooseMechanism(ct.id);
                                } else {
                                    GameManager.instance.onChooseMechanism(ct.id);
                                }
                                break;
                            case ClickTargetObject.ClickTargetType.FalseMechanismObj:
                                GameplayOnClick(hit.point, ray.direction, ClickTargetObject.ClickTargetType.FalseMechanismObj);
                                break;
                            case ClickTargetObject.ClickTargetType.BootleAndWaterFull:
                                Slate.CutsceneController bwCS;
                                // A new controller is made on every such click.
                                bwCS = new Slate.CutsceneController();
                                bwCS.instance("BottleAndWaterFallCutscene");
                                bwCS.Play(0.0f);
                                break;
                            case ClickTargetObject.ClickTargetType.CollectItems:
                                CollectManager.instance.OnItemCollect(ct.id);
                                break;
                        }
                    }
                    else {
                        Debug.Log("hit sth not clickTarget");
                    }
                }
            }
            // Cleared after every release, so each click needs its own press on a target.
            _mouseDownTime = -1;
        }
        if (Input.GetMouseButtonDown(0)) {
            //raycast
            Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                ClickTargetObject ct = hit.collider.gameObject.GetComponent<ClickTargetObject>();
                if (ct != null) {
                    // Only a press that hits a ClickTargetObject arms the timer.
                    _mouseDownTime = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// Called from outside this class. Unlike the mouse path, mechanism choices here always go to
    /// GameManager.
    /// </summary>
    public void OnHoloKitClick() {
        var eyeCenter = HoloKitCameraRigController.Instance.CurrentEyeCenter;
        Ray ray = new Ray(eyeCenter.position, eyeCenter.forward);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            ClickTargetObject ct = hit.collider.gameObject.GetComponent<ClickTargetObject>();
            if (ct != null) {
                switch(ct.type) {
                    //lock the bug
                    case ClickTargetObject.ClickTargetType.LevelSelector:
                        GameplayOnClick(hit.point, ray.direction, ClickTargetObject.ClickTargetType.MmechanismObj);
                        LevelSelectManager.Instance.OnSelectLevel(ct.id);
                        break;
                    //end of lock the bug
                    case ClickTargetObject.ClickTargetType.MmechanismObj:
                        GameplayOnClick(hit.point, ray.direction, ClickTargetObject.ClickTargetType.MmechanismObj);
                        GameManager.instance.onChooseMechanism(ct.id);
                        break;
                    case ClickTargetObject.ClickTargetType.FalseMechanismObj:
                        GameplayOnClick(hit.point, ray.direction, ClickTargetObject.ClickTargetType.FalseMechanismObj);
                        break;
                    case ClickTargetObject.ClickTargetType.BootleAndWaterFull:
                        Slate.CutsceneController bwCS;
                        bwCS = new Slate.CutsceneController();
                        bwCS.instance("BottleAndWaterFallCutscene");
                        bwCS.Play(0.0f);
                        break;
                    case ClickTargetObject.ClickTargetType.CollectItems:
                        CollectManager.instance.OnItemCollect(ct.id);
                        break;
                }
            }
            else {
                Debug.Log("hit sth not clickTarget");
            }
        }
    }

    private void GameplayOnClick(Vector3 hitPos, Vector3 rayDir, ClickTargetObject.ClickTargetType type) {
        // Pulls the effect 0.05 units back toward the viewer along the ray so it sits in front of
        // the surface: a hit at (0,0,1) with direction (0,0,2) gives (0,0,0.95).
        Vector3 backOff = hitPos - rayDir.normalized * 0.05f;
        GameObject go;
        // Every case selects _clickEffect1, so the type passed in does not change the spawned
        // prefab.
        switch (type) {
            case ClickTargetObject.ClickTargetType.MmechanismObj:
                go = _clickEffect1;
                break;
            case ClickTargetObject.ClickTargetType.FalseMechanismObj:
                go = _clickEffect1;
                break;
            case ClickTargetObject.ClickTargetType.CollectItems:
                go = _clickEffect1;
                break;
            default:
                go = _clickEffect1;
                break;
        }
        go = Instantiate(go, backOff, Quaternion.identity);
        go.transform.up = Vector3.up;
        // Turns the effect to face the main camera.
        go.transform.LookAt(Camera.main.transform);
        // Effects are enqueued in spawn order, so spawn times never decrease along the queue.
        _clickEffectQue.Enqueue(new KeyValuePair<GameObject, float>(go, Time.time));
    }

    private void GameplayMonitor() {
        // Because times are in order, the loop stops at the first effect younger than one second.
        // Example: spawned at 2.0 and checked at 3.1, 3.0 is below 3.1, so it is destroyed.
        while(_clickEffectQue.Count > 0) {
            KeyValuePair<GameObject, float> tp = _clickEffectQue.Peek();
            if (tp.Value + 1.0f < Time.time) {
                _clickEffectQue.Dequeue();
                Destroy(tp.Key);
            } else {
                break;
            }
        }
    }

    /// <summary>
    /// These only gate clicks and slides; OnHoloKitClick and effect cleanup are unaffected.
    /// </summary>
    public void EnableControl() {
        _enableControl = true;
    }

    public void DisableControl() {
        _enableControl = false;
    }
}
