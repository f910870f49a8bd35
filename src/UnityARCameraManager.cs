/*
 * Watches how far the AR camera has moved from the scene's anchor position each frame and reacts
 * to that distance. Update asks SceneLoader for the anchor, splits the camera's offset into a
 * horizontal part and a full 3D length, and uses them in three ways. Between 7 and 10 m
 * horizontally it shows a notice at most once per 8 seconds. Past 10 m it shows another notice and
 * leaves the level. On level 12 it also runs a timed sequence of text and object appearances.
 * _isReLoading gates all of this: once set, Update does nothing until Reset or Start clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnityARCameraManager : MonoBehaviour
{

    public Camera m_camera;
    /// <summary>
    /// Set once the camera has gone too far and the game is leaving the level; while true, Update
    /// skips every distance check and the easter-egg sequence.
    /// </summary>
    public bool _isReLoading;

    private int _cameraWidth = 640;
    private int _cameraHeight = 480;

    public GameObject _easterEgg;
    /// <summary>
    /// Stages of a one-way sequence that Update advances at most one step per frame; the last stage
    /// quits the application.
    /// </summary>
    private enum EasterEggState
    {
        NONE,
        RED_SKY,
        WHY_YOU_GONE,
        NO_WAY_ESCAPE,
        SHOW1,
        OFF1,
        SHOW2,
        OFF2,
        SHOW3,
	KISS,
	BYEBYE1,
	BYEBYE2
    };
    private EasterEggState _easterEggState;
    /// <summary>
    /// Countdown in seconds for the current timed stage; each stage that waits sets it before the
    /// next stage subtracts Time.deltaTime from it.
    /// </summary>
    private float _easterTimer;

    private Material savedClearMaterial;

    /// <summary>
    /// Seconds left before the 7 m notice may be shown again; zero or less means it may show now.
    /// </summary>
    private float _disSevenReScanTimer;

    private static UnityARCameraManager _instance;

    /// <summary>
    /// Falls back to the scene's manager when none is registered yet (null when there is none).
    /// </summary>
    public static UnityARCameraManager Instance { 
        get{
            if(_instance == null) {
                _instance = FindObjectOfType<UnityARCameraManager>();
            } 
            return _instance;
        }
    }

    // Use this for initialization
    void Awake() {
        // Keeps a single manager: a second instance destroys its whole GameObject, and any
        // Instance lookup keeps returning the first one.
        if (_instance != null && _instance != this) {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    void Start()
    {
        _isReLoading = false;
        if (m_camera == null)
        {
            m_camera = Camera.main;
        }
    }
    /// <summary>
    /// Clears the reload flag so the distance checks in Update run again after a level exit.
    /// </summary>
    public void Reset(){
        _isReLoading = false;
    }

    void Update()
    {
        if (m_camera != null)
        {
            Vector3 position = Vector3.zero;
            bool isLocated = SceneLoader.Instance.getSceneLocation(out position);
	    if(isLocated && !_isReLoading)
            {
                // The y component is dropped for horDis, so walking on level ground and height
                // changes are told apart by comparing horDis with allDis.
                Vector3 offset = m_camera.transform.position - position;
                Vector3 horizenComponent = offset;
                horizenComponent.y = 0;
                double horDis = horizenComponent.magnitude;
                double allDis = offset.magnitude;

		// The countdown runs only while the anchor is located and no reload is pending, because it
		// sits inside that branch.
		if(_disSevenReScanTimer > 0)
                {
                    _disSevenReScanTimer -= Time.deltaTime;
                }
                // With the 8 second reset below, standing 8 m away shows the notice on the first
                // frame and then again every 8 seconds while the distance stays in range.
                if(horDis >= 7 && horDis < 10 && _disSevenReScanTimer <= 0)
                {
                    NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_DISTANCE_SEVEN_NOTIFY, null);
                    _disSevenReScanTimer = 8;
                }
                // if the dis is more then 10 m auto go back
                if (allDis > 10)
                {
                    // This fires unless the offset is nearly level and not above the anchor. For
                    // example, offset (0, 1, 10.5) gives allDis of about 10.547 and horDis of
                    // 10.5, which is below 10.526, so it fires. Offset (10.5, 0, 0) gives horDis
                    // equal to allDis and y of 0, so it does not.
                    if (horDis < allDis * 0.998 || offset.y > 0.01)
                    {
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_DISTANCE_TEN_NOTIFY, null);
                        _isReLoading = true;
                        //need back to chooseLevel
                        if (GameManager.instance.gameObject.activeInHierarchy)
                        {
                            GameManager.instance.onBackToChooseLevel();
                        }
                        else
                        {
                            NewGameManager.instance.ExitGame();
                        }

                    }
                }
		GameObject go = null;
                Text t = null;
                //let's do some easter egg
                switch (_easterEggState)
                {
                    case EasterEggState.NONE:
                        if (horDis > 11 && GameManager.instance.recLevel == 12){
                            SkyboxController.Instance.SetColor(Color.red);
                            _easterEggState = EasterEggState.RED_SKY;
                        }
                        break;
                    case EasterEggState.RED_SKY:
                        if (horDis > 13 && GameManager.instance.recLevel == 12){
                            go = GameObject.Find("showText");
                            // If the text object is missing, the sequence starts over and the rest
                            // of this frame's Update is skipped.
                            if(go == null){
                                _easterEggState = EasterEggState.NONE;
                                return;
                            }
                            _easterEggState = EasterEggState.WHY_YOU_GONE;
                            t = go.GetComponent<Text>();
                            t.text = "Why you run? Don't you wanna play with me?";
                            t.color = Color.red;
                        }
                        break;
                    case EasterEggState.WHY_YOU_GONE:
                        if (horDis > 15 && GameManager.instance.recLevel == 12)
                        {
                            go = GameObject.Find("showText");
                            if(go == null){
                                _easterEggState = EasterEggState.NONE;
                                return;
                            }
                            _easterEggState = EasterEggState.NO_WAY_ESCAPE;
                            t = go.GetComponent<Text>();
                            t.text = "There is no way escape ...";
                            t.color = Color.red;
                            _easterTimer = 0.5f;
                        }
                        break;
                    case EasterEggState.NO_WAY_ESCAPE:
                        _easterTimer -= Time.deltaTime;
                        // The object is placed 0.05 m in front of the camera and 0.005 m below it,
                        // then turned to face the camera.
                        if (_easterTimer < 0 && _easterEgg != null){
                            // kick off
                            _easterEgg.transform.position = m_camera.transform.position + 0.05f * m_camera.transform.forward.normalized + new Vector3(0, -0.005f, 0);
                            _easterEgg.transform.LookAt(m_camera.transform);
                            _easterEgg.SetActive(true);
                            _easterTimer = 0.5f;
                            _easterEggState = EasterEggState.SHOW1;
                        }
                        break;
                    // While visible, the object follows the camera every frame. After 0.5 s it is
                    // hidden and the next stage brings it back closer.
                    case EasterEggState.SHOW1:
                        _easterTimer -= Time.deltaTime;
                        _easterEgg.transform.position = m_camera.transform.position + 0.05f * m_camera.transform.forward.normalized + new Vector3(0, -0.005f, 0);
                        _easterEgg.transform.LookAt(m_camera.transform);
                        if (_easterTimer < 0 && _easterEgg != null){
                            // kick off
                            _easterEgg.SetActive(false);
                            _easterTimer = 0.5f;
                            _easterEggState = EasterEggState.OFF1;
                        }
                        break;
                    case EasterEggState.OFF1:
                        _easterTimer -= Time.deltaTime;
                        if (_easterTimer < 0 && _easterEgg != null)
                        {
                            // kick off
                            _easterEgg.transform.position = m_camera.transform.position + 0.01f * m_camera.transform.forward.normalized + new Vector3(0, -0.005f, 0);
                            _easterEgg.transform.LookAt(m_camera.transform);
                            _easterEgg.SetActive(true);
                            _easterTimer = 0.5f;
                            _easterEggState = EasterEggState.SHOW2;
                        }
                        break;
                    case EasterEggState.SHOW2:
                        _easterTimer -= Time.deltaTime;
                        _easterEgg.transform.position = m_camera.transform.position + 0.01f * m_camera.transform.forward.normalized + new Vector3(0, -0.005f, 0);
                        _easterEgg.transform.LookAt(m_camera.transform);
                        if (_easterTimer < 0 && _easterEgg != null){
                            // kick off
                            _easterEgg.SetActive(false);
                            _easterTimer = 0.5f;
                            _easterEggState = EasterEggState.OFF2;
                        }
                        break;
                    case EasterEggState.OFF2:
                        _easterTimer -= Time.deltaTime;
                        if (_easterTimer < 0 && _easterEgg != null){
                            // kick off
                            _easterEgg.transform.position = m_camera.transform.position + 0.005f * m_camera.transform.forward.normalized + new Vector3(0, -0.005f, 0);
                            _easterEgg.transform.LookAt(m_camera.transform);
                            _easterEgg.SetActive(true);
                            // The last appearance lasts 2 seconds instead of 0.5.
                            _easterTimer = 2;
                            _easterEggState = EasterEggState.SHOW3;
                        }
                        break;
                    case EasterEggState.SHOW3:
                        _easterEgg.transform.position = m_camera.transform.position + 0.005f * m_camera.transform.forward.normalized + new Vector3(0, -0.005f, 0);
                        _easterEgg.transform.LookAt(m_camera.transform);
                        _easterTimer -= Time.deltaTime;
                        if (_easterTimer < 0){
                            _easterEggState = EasterEggState.KISS;
                        }
                        break;
		    // This stage takes one frame. It hides the object, replaces the text and starts a 4
		    // second wait.
		    case EasterEggState.KISS:
			    _easterEgg.transform.position = m_camera.transform.position + 0.005f * m_camera.transform.forward.normalized + new Vector3(0, -0.005f, 0);
			    _easterEgg.transform.LookAt(m_camera.transform);
			    _easterEgg.SetActive(false);
			    t = GameObject.Find("showText").GetComponent<Text>();
			    t.text = "HaHa... That's just a kiss!";
                _easterTimer = 4;
                _easterEggState = EasterEggState.BYEBYE1;
                break;
            case EasterEggState.BYEBYE1:
                _easterTimer -= Time.deltaTime;
                if (_easterTimer < 0)
                {
                    t = GameObject.Find("showText").GetComponent<Text>();
                    t.text = "Bye Bye, I will miss you!";
                    _easterTimer = 4;
                    _easterEggState = EasterEggState.BYEBYE2;
                }
                break;
            // After two 4 second waits the application quits. Nothing in this class sets the state
            // back to NONE afterwards.
            case EasterEggState.BYEBYE2:
                _easterTimer -= Time.deltaTime;
                if (_easterTimer < 0)
                {
                    Application.Quit();
                }
                break;
		default:
			break;
                }
            }
        }
    }
}
