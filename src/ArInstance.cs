using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InsightAR;
using GoogleARCore;

/// <summary>
/// Scene singleton that owns the AR backend. Inst lazily fetches the DJAndroidArInterface instance,
/// Awake keeps the first ArInstance and removes later ones, and Unity's Start, Update, OnDestroy
/// and OnPreRender are forwarded to the backend.
/// </summary>
public class ArInstance : MonoBehaviour
{
    private static IAr _arInst     = null;
    private static ArInstance _instance = null; 

    public ARCoreSessionConfig ArCoreSessionConfig;

    public static IAr Inst
    {
        get
        {
            if (_arInst == null)
            {
                _arInst = DJAndroidArInterface.Instance;
            }

                return _arInst;
        }
    }

    public static ArInstance ParamInst
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ArInstance>();
            }

        
            return _instance;
        }
    }




    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            // The duplicate's whole GameObject goes, not just this component.
            Destroy(gameObject);
            return;
        }

        if (_arInst == null)
        {
            _arInst = Inst;
        }

        _instance = this;
    }


    void Start()
    {
        _arInst.Start();
    }

    void Update()
    {
        _arInst.Update();
    }

    void OnDestroy()
    {
        // Only the surviving instance shuts the backend down, so destroying a duplicate leaves AR
        // running.
        if(_instance == this)
        _arInst.OnDestroy();

       }

    void OnPreRender()
    {
        _arInst.OnPreRender();
    }


    public static void CallCoroutine(IEnumerator func)
    {
        // Needs Awake to have run first; while _instance is null this throws.
        _instance.StartCoroutine(func);
    }
}
