/*
 * Singleton that watches app pause and resume and AR tracking quality, and sends the player out of
 * the current game when either looks unreliable. When pause checking is on, pausing records the
 * time and resuming compares the elapsed seconds with _pauseBound; a longer absence shows a rescan
 * notice and leaves the game. Every resume then re-arms pause checking and restores the 10-second
 * bound, so code that clears _enablePause (as LoginManager does before opening SDK screens) only
 * suppresses one background/foreground cycle. Separately, Update leaves the game once after
 * tracking has stayed limited for TRACE_LIMIT_TIME seconds in a row, except when ARKit is in use.
 */
using System;
using UnityEngine;

public class ARManager : MonoBehaviour {
    /// <summary>
    /// Set by Awake; Instance falls back to a scene search if something asks before Awake has run.
    /// </summary>
    private static ARManager _instance = null;
    private DateTime _pauseTime;
    public bool _enablePause;
    public bool _superPurchaseNoPause;
    public bool _enableResetOnTraceLimit;
    private float _resetOnTraceLimitTimer;
    private const float TRACE_LIMIT_TIME = 5.0f;
    public double _pauseBound = 10.0;

    public static ARManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<ARManager>();
            }
            return _instance;
        }
    }

    void Awake() {
        // A second ARManager destroys its whole GameObject, so the first one found stays the only
        // instance.
        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }

    /// <summary>
    /// Sets the same values as Start; neither touches _pauseBound.
    /// </summary>
    public void Reset() {
        _enablePause = false;
        _superPurchaseNoPause = false;
        _enableResetOnTraceLimit = true;
        _resetOnTraceLimitTimer = TRACE_LIMIT_TIME;
    }

    void OnApplicationPause(bool pause) {
        if (pause) {
            if (_enablePause && !_superPurchaseNoPause)
                _pauseTime = DateTime.Now;
        }
        else {
            if (_enablePause && !_superPurchaseNoPause) {
                // Example: paused at 12:00:00 and resumed at 12:00:15 gives diff 15, which is
                // above the default bound of 10, so the rescan notice is shown and the game is
                // left.
                TimeSpan timeSpan = DateTime.Now - _pauseTime;
                double diff = timeSpan.TotalSeconds;
                if (diff > _pauseBound) {
                    //remind rescan mark
                    NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_STAY_BG_RESCAN_NOTIFY, null);
                    if (GameManager.instance.gameObject.activeInHierarchy) {
                        GameManager.instance.onBackToChooseLevel();
                    } else {
                        NewGameManager.instance.ExitGame();
                    }
                }
            }
            // Runs on every resume whether or not the check above ran, so the next pause is always
            // timed with the default bound.
            _enablePause = true;
            _pauseBound = 10.0;
        }
    }

    void Start() {
        _enablePause = false;
        _enableResetOnTraceLimit = true;
        _resetOnTraceLimitTimer = TRACE_LIMIT_TIME;
        _superPurchaseNoPause = false;
    }

    void Update() {
        if (Application.isPlaying) {
            // The countdown only runs while tracking is limited; any frame that is not limited
            // restores the full 5 seconds, so 3 limited seconds followed by recovery start the
            // count over.
            if (_enableResetOnTraceLimit && !NativeFunctions.IsUsingARKit()) {
                if (ArInstance.Inst.IsTrackingLimit()) {
                    _resetOnTraceLimitTimer -= Time.deltaTime;
                    if (_resetOnTraceLimitTimer < 0.0f) {
                        // Cleared before leaving so the exit fires once; in this class only Start
                        // and Reset set it back to true.
                        _enableResetOnTraceLimit = false;
                        if (GameManager.instance.gameObject.activeInHierarchy) {
                            GameManager.instance.BackToChooseLevel();
                        } else {
                            NewGameManager.instance.ExitGame();
                        }
                    }
                }
                else {
                    _resetOnTraceLimitTimer = TRACE_LIMIT_TIME;
                }
            }
        }
    }
}
