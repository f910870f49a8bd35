/*
 * Keeps one persistent scene object that forwards AR anchor requests to ArInstance.Inst, such as
 * registering and resetting the plane prefab, hiding the anchor plane and checking whether any
 * anchor exists. The static Instance property searches the scene when no copy has registered
 * itself yet.
 */
using UnityEngine;
using UnityEngine.XR.iOS;

public class MiniAncor : MonoBehaviour {
    public GameObject _planePrefab = null;
    [HideInInspector]
    public GameObject _goInst = null;

    private static MiniAncor _instance = null;

    public static MiniAncor Instance
    {
        get
        {
            //若没有实例，找场景里的那个
            if (_instance == null)
            {
                _instance = FindObjectOfType<MiniAncor>();
            }

            return _instance;
        }
    }

	// Use this for initialization
	void Awake () {
        // A second copy destroys its own object, so only the first one to wake stays registered.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
	}
	
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update () {
	}

    public void SetPlanePrefab(GameObject prefab)
    {
        _planePrefab = prefab;
        ArInstance.Inst.RegisterPlanePrefab(_planePrefab);
    }

    public void Reset()
    {
        // A null prefab is only logged; ResetAnchor is still called with it.
        if (_planePrefab == null)
        {
            Debug.Log("plane prefab is null !");
        }
        ArInstance.Inst.ResetAnchor(_planePrefab);
    }

    private void OnDestroy()
    {
    }

    public Vector3 GetAnchorPosition()
    {
        // Returns the world origin when no anchor object is set.
        if(_goInst == null)
        {
            return Vector3.zero;
        }

        return _goInst.transform.position;
    }

    public void HideAnchor()
    {
        ArInstance.Inst.HideAnchorPlane();
    }

    public bool FindAnchor()
    {
        return ArInstance.Inst.AnchorCount() != 0;
    }
}
