/*
 * Plays the mist's appear and disappear clips and forwards each finish to the level manager, or to
 * level selection. One instance persists across scenes.
 */
using UnityEngine;

public class MistState : MonoBehaviour
{
    public Animator anim;

    private bool _posInited = false;

    static private MistState _instance;

    private void Awake() {
        // A later duplicate destroys its own object and returns before the animator is fetched.
        if (_instance != null) {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this.gameObject);

        anim = this.GetComponent<Animator>();
    }

    void Start()
    {
        _posInited = false;
        this.gameObject.transform.position = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayAppear() {
        Debug.Log("play appear");
        // Layer -1 with normalized time 0 restarts the clip from the beginning even mid-play.
        anim.Play("appear", -1, 0);
    }
    public void PlayDispear() {
        Debug.Log("play dispear");
        anim.Play("disappear", -1, 0);
    }

    public void onFinishPlayAppear() {
        GameManager.instance.curLevelManager.MistAppearCallback();
    }

    public void onFinishPlayDispear() {
        
        GameManager.instance.curLevelManager.MistDispearCallback();
    }
    public void onFinishPlayBackAppear() {
        
        GameManager.instance.BackToChooseLevel();
    }
    
}
