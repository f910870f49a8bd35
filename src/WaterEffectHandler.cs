/*
 * Keeps a single instance that other code reaches through the static property. When the water
 * effect finishes, it reports the step in ss as cleared to the current level manager.
 */
using UnityEngine;

public class WaterEffectHandler : MonoBehaviour
{
    private static WaterEffectHandler _instance = null;

    public StepState ss;

    public static WaterEffectHandler instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // A later copy destroys its whole GameObject, and the first instance stays registered.
        if (_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }

    // Use this for initialization
    void Start() {
 
    }

    // Update is called once per frame
    void Update() {
        
    }


    public void onFinishWaterEffect()
    {
        // ss must be assigned before this runs, since its stepId names the step that is cleared.
        GameManager.instance.curLevelManager.ClearStepCallback(ss.stepId);
    }
}
