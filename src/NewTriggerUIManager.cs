/*
 * Drives the trigger button's fill effect from the highest key-point progress reported by
 * NewKeyPointManager. Each frame Update reads that progress and scrolls the fill texture to show
 * it; once it reaches _effectFullThreshold, it shows the full effects and locks onto that key
 * point until its progress falls below _effectLockThreshold. ClickHandler finishes the locked key
 * point when the fill is full; otherwise it shows a cannot-trigger notice and plays a short
 * rise-and-fall wobble. _timer is shared by the coroutines, Update and ClickHandler: while it is
 * above zero, Update and the click logic skip their work.
 */
using System.Collections;
using UnityEngine;

public class NewTriggerUIManager : MonoBehaviour
{
    public GameObject _effect_full_during;
    public GameObject _effect_dianji;
    public GameObject _effect_tianchong;
    public GameObject _effect_tianchong_p1;
    public GameObject _effect_tianchong_p2;
    public GameObject _effect_full_notify;
	
	
    private Material _effect_tianchong_mat1;
    private Material _effect_tianchong_mat2;
    /// <summary>
    /// Horizontal scroll phase, kept between 0 and 1 by UpdateWave.
    /// </summary>
    private float _waveParm;
    public float _waveSpeed;

    public float _effectPercent;
    public float _effectFullThreshold;
    public float _effectLockThreshold;
    public float _effectDelta;

    bool _lock;
    /// <summary>
    /// Key point index written by GetCurMaxKeyProgress on each unlocked, idle frame; set to -1 when
    /// a lock ends or a click finishes the point.
    /// </summary>
    int _lockindex;
    float _timer; //计时器动画形变      
	public AudioClip dropSE;


    void Awake()
    {
        _effectPercent = 0f;
        // The lock threshold sits below the full threshold, so a key point that reaches 0.8 stays
        // locked until it drops under 0.7, and the full effects do not toggle on and off near 0.8.
        _effectFullThreshold = 0.8f;
        _effectLockThreshold = 0.7f;
        _effectDelta = 0.1f;
        _lock = false;
        _lockindex = -1;
        _timer = 0f;
    }

    void Start()
    {
        _effect_tianchong_mat1 = _effect_tianchong_p1.GetComponent<MeshRenderer>().material;
        _effect_tianchong_mat2 = _effect_tianchong_p2.GetComponent<MeshRenderer>().material;
        _effect_full_during.SetActive(false);
        _effect_dianji.SetActive(false);
        _effect_full_notify.SetActive(false);
        _waveParm = 0;
    }


    void Update()
    {
        if (_lock)
        {
            // While locked, progress between 0.7 and 0.8 keeps the lock; only dropping below 0.7
            // hides the full effects and releases it.
            if (NewKeyPointManager.instance.GetKeyProgress(_lockindex) >= _effectLockThreshold)
                return;
            else
            {
                _lock = false;
                _effect_full_during.SetActive(false);
                _effect_full_notify.SetActive(false);
                _lockindex = -1;
                _timer = 0;
            }
        }

        // A running wobble or drain coroutine controls the fill display until it resets _timer to
        // 0.
        if (_timer > 0)
        {
            return;
        }
        _effectPercent = NewKeyPointManager.instance.GetCurMaxKeyProgress(out _lockindex);
        UpdateWave();

        if (_effectPercent >= _effectFullThreshold && !_lock)
        {
            EffectFullGamePlay();
            _lock = true;
            Debug.Log("effect full " + _lockindex);

        }
    }

    private void afterFullPercent()
    {

    }

    public void ClickHandler()
    {
        // The layer is hidden and the click cutscene plays on every click, before the _timer
        // check.
        transform.Find("ListCancelLayer").gameObject.SetActive(false);
        
        Debug.Log("Click " + _effectPercent);
		
		Slate.CutsceneController ctrl = new Slate.CutsceneController();
		ctrl.instance("TriggerClick");
		ctrl.PlayOnlyOneSection("Intro");

        if (_timer > 0)
        {
            return;
        }

        if (_effectPercent < _effectFullThreshold)
        {
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_CANNOT_TRIGGER_NOTIFY, null);
            // Near-full levels wobble down and lower ones wobble up, so the shown fill never goes
            // above the full mark: e.g. 0.75 dips toward 0.65, and 0.5 rises toward 0.6.
            if (_effectPercent > _effectFullThreshold - _effectDelta)
                StartCoroutine(UpdateDropShowFloat(_effectPercent, _effectPercent - _effectDelta));
            else
                StartCoroutine(UpdateDropShowFloat(_effectPercent, _effectPercent + _effectDelta));
        }
        else
        {
			GetComponent<AudioSource> ().clip = dropSE;			
			this.GetComponent<AudioSource> ().Play ();
            // Full fill: plays the drop sound and click effects, then finishes the locked key
            // point.
            ClickGamePlay();
            afterClickAnimation();
        }


    }

    public void afterClickAnimation()
    {
        _effect_tianchong.SetActive(true);
        // Finishes the key point chosen in Update, then clears the lock so Update can pick the
        // next maximum.
        NewKeyPointManager.instance.FinishKeyPoint(_lockindex);
        _lock = false;
        _lockindex = -1;

        _timer = 0;
    }


    private void UpdateWave()
    {
        // Wraps the phase back into 0 to 1, e.g. 1.3 becomes 0.3 after one subtraction.
        _waveParm += Time.deltaTime * _waveSpeed;
        while (_waveParm > 1)
        {
            _waveParm--;
        }
        SetWave(_waveParm, _effectPercent);
    }

    private void SetWave(float waveParm, float effectPercent)
    {
        // Phase 0 to 1 becomes an offset of -0.5 to 0.5; fill 0 gives a vertical offset of 0.2 and
        // fill 1 gives -0.5, e.g. fill 0.8 gives -0.36.
        waveParm -= 0.5f;
        effectPercent = 0.20f + effectPercent * -0.7f;
        _effect_tianchong_mat1.SetTextureOffset("_Maintex", new Vector2(waveParm, effectPercent));
        _effect_tianchong_mat2.SetTextureOffset("_Maintex", new Vector2(waveParm, effectPercent));
    }


    private void EffectFullGamePlay()
    {
        // Disabling and re-enabling the object makes its enable-time behaviour run again even if
        // it was already active.
        _effect_full_during.SetActive(false);
        _effect_full_during.SetActive(true);
        _effect_full_notify.SetActive(true);
    }

    private void ClickGamePlay()
    {
        _effect_dianji.SetActive(false);
        _effect_dianji.SetActive(true);
        _effect_full_during.SetActive(false);
        _effect_tianchong.SetActive(false);
        _effect_full_notify.SetActive(false);
    }

    /// <summary>
    /// Drains the display from full to empty over about half a second, since _timer rises by 2 per
    /// second, and first reports the loss to the current level manager.
    /// </summary>
    IEnumerator UpdateDropShowFromFullToEmpty()  //慢慢灌下来
    {
        _effect_full_during.SetActive(false);
        GameManager.instance.curLevelManager.LoseClearStep(_lockindex);
        while (_timer <= 1f)
        {
            float percentage = Mathf.Lerp(1f, 0f, _timer);

            SetWave(_waveParm, percentage);

            _timer += 2f * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        _lockindex = -1;
        _timer = 0;
    }

    /// <summary>
    /// Rises from start to peak during the first half of _timer's 0-to-1 run and returns to start
    /// in the second half; at 2 per second the wobble lasts about half a second.
    /// </summary>
    IEnumerator UpdateDropShowFloat(float start, float peak) //浮动
    {
        while (_timer <= 1f)
        {
            float percentage;
            if (_timer <= 0.5f)
                percentage = Mathf.Lerp(start, peak, 2 * _timer);
            else
                percentage = Mathf.Lerp(peak, start, 2 * (_timer - 0.5f));

            SetWave(_waveParm, percentage);
            _timer += 2f * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Resetting _timer to 0 lets Update and ClickHandler resume their work.
        _timer = 0;
    }
}
