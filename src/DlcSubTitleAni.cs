/*
 * Plays one of two transition cutscenes at a time and reports completion through a callback. It
 * lives as a single instance that survives scene loads, and a second copy destroys itself in
 * Awake. Each Play call returns false, and does nothing, while an earlier cutscene has not yet
 * reported back through AniPlayDone.
 */
using UnityEngine;

public class DlcSubTitleAni : MonoBehaviour
{

    public static DlcSubTitleAni _instance;

    public GameObject FadeInAni, FadeOutAni;

    #region private field
    private bool _isIdle;
    private System.Action _callback;
    #endregion

    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        _instance = this;
        _isIdle = true;
        FadeInAni.SetActive(false);
        FadeOutAni.SetActive(false);

        DontDestroyOnLoad(this.gameObject);

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only hides both objects; it does not reset the idle flag.
    /// </summary>
    public void Hide()
    {
        FadeInAni.SetActive(false);
        FadeOutAni.SetActive(false);
    }

    public void Destroy()
    {
        Destroy(this.gameObject);
    }

    public bool PlayFadeInAni(System.Action callback)
    {
        if (_isIdle == false)
        {
            return false;
        }

        _isIdle = false;
        _callback = callback;

        FadeInAni.SetActive(true);
        NewGameManager.PlayCutsceneAndGetResponse("guochangCutscene", "Intro", AniPlayDone);

        return true;
    }

    public bool PlayFadeOutAni(System.Action callback)
    {
        if (_isIdle == false)
        {
            return false;
        }

        _isIdle = false;
        _callback = callback;

        FadeOutAni.SetActive(true);
        NewGameManager.PlayCutsceneAndGetResponse("guochangBackCutscene", "Intro", AniPlayDone);

        return true;
    }

    public void AniPlayDone()
    {
        // Idle is restored before the callback runs, so the callback can start the next animation.
        _isIdle = true;

        if (_callback != null)
        {
            _callback();
        }

    }
}
