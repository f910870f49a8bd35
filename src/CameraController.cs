/*
 * Singleton that caches the scene camera and its Transform, exposed through camTransform, and
 * keeps _cameraGroup alive across scene loads. Awake finds the Camera on this object or one of its
 * parents. Update and FixedUpdate do nothing.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    public GameObject _cameraGroup;

    private Camera _cam;
    private Transform _camTransform;
    private static CameraController _instance;
    public float _mouseRotateSpeed = 1.0f;
    public float _moveSpeed = 0.05f;

    public Transform camTransform {
        get { return _camTransform; }
    }

    public static CameraController Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<CameraController>();
            }
            return _instance;
        }
    }

    void Start() {
        DontDestroyOnLoad(_cameraGroup);
    }

    void Awake() {
        // A duplicate destroys its own GameObject before it can overwrite the cached references.
        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;

        _cam = gameObject.GetComponentInParent<Camera>();
        // Called on the camera's own component, so this returns the camera object's Transform,
        // which every GameObject has.
        _camTransform = _cam.GetComponentInParent<Transform>();
    }

    void Update() {
    }

    void FixedUpdate() {
    }
}
