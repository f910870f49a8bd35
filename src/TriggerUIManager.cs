/*
 * Shows a filling gauge for the level's trigger effect and handles taps on it. Each Update reads a
 * percentage and index from GameManager and scrolls the fill texture. At the full threshold it
 * plays the full effects, prepares the clear step and locks onto that index. While locked, falling
 * below the lock threshold undoes this through LoseClearStep. A tap at or above the full threshold
 * finishes the step; below it, a notice appears and the gauge bounces briefly. _timer drives the
 * bounce and pauses polling while above zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Slate;

public class TriggerUIManager : MonoBehaviour 
{
    public GameObject _effect_full_during;
    public GameObject _effect_dianji;
    public GameObject _effect_tianchong;
    public GameObject _effect_tianchong_p1;
    public GameObject _effect_tianchong_p2;
    public GameObject _effect_full_notify;

    private Material _effect_tianchong_mat1;
    private Material _effect_tianchong_mat2;

    private float _waveParm;
    public float _waveSpeed;

    public float _effectPercent;
    public float _effectFullThreshold;
    public float _effectLockThreshold;
    public float _effectDelta;

    private bool _lock;
    private int _lockindex;
    private float _timer;

    void Awake()
    {
        _effectPercent = 0;
        // The gap between 0.8 to fill and 0.7 to stay locked means small dips after filling do not
        // cancel the step.
        _effectFullThreshold = 0.8f;
        _effectLockThreshold = 0.7f;
        _effectDelta = 0.1f;

        _lock = false;
        _lockindex = -1;
        _timer = 0;
    }

    // Use this for initialization
    void Start ()
    {
        _effect_tianchong_mat1 = _effect_tianchong_p1.GetComponent<MeshRenderer>().material;
        _effect_tianchong_mat2 = _effect_tianchong_p2.GetComponent<MeshRenderer>().material;

        _effect_full_during.SetActive(false);
        _effect_dianji.SetActive(false);
        _effect_full_notify.SetActive(false);

        _waveParm = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(_lock)
        {
            //发动过程中，是否可以继续咆哮
            if (GameManager.instance.onCalEffectPercent(_lockindex) >= _effectLockThreshold)
                return;

            _lock = false;
            _effect_full_during.SetActive(false);
            _effect_full_notify.SetActive(false);
            GameManager.instance.curLevelManager.LoseClearStep(_lockindex);
            _lockindex = -1;
            _timer = 0;
        }

        // A nonzero timer means a bounce coroutine is running, so the displayed level is left to
        // it.
        if (_timer > 0)
            return;

        // The out argument overwrites _lockindex on every unlocked frame, so the index that gets
        // locked is the one returned on the frame the threshold is crossed.
        _effectPercent = GameManager.instance.onCalEffectPercent(out _lockindex);
        UpdateWave();

        if (_effectPercent >= _effectFullThreshold && !_lock)
        {
            EffectFullGamePlay();
            _lock = true;
            Debug.Log("effect full " + _lockindex);
        }
    }

    void afterFullPercent()
    {
    }
  

    public void ClickHandler()
    {
        Debug.Log("Click " + _effectPercent);

        CutsceneController cutscene = new CutsceneController();
		cutscene.instance("TriggerClick");
		cutscene.PlayOnlyOneSection("Intro");

        // The click cutscene plays even when the tap is then ignored during a bounce.
        if (_timer > 0)
            return;

        if(_effectPercent < _effectFullThreshold)
        {
			NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_CANNOT_TRIGGER_NOTIFY, null);

            // Within 0.1 below the threshold the bounce dips downward, so 0.75 goes to 0.65 and
            // back. Lower values rise by 0.1 instead.
            if(_effectPercent > _effectFullThreshold - _effectDelta)
                StartCoroutine(UpdateDropShowFloat(_effectPercent, _effectPercent - _effectDelta));
            else
                StartCoroutine(UpdateDropShowFloat(_effectPercent, _effectPercent + _effectDelta));
        }
        else
        {
            GameManager.instance.SetSE("Drop");
            ClickGamePlay();
            afterClickAnimation();
        }
    }

    public void afterClickAnimation()
    {
        _effect_tianchong.SetActive(true);
        GameManager.instance.curLevelManager.FinishStep(_lockindex);
        _lock = false;
        _lockindex = -1;
        _timer = 0;
    }

    void UpdateWave()
    {
        _waveParm += Time.deltaTime * _waveSpeed;

        // Wraps the scroll phase into 0..1 so the offset stays bounded however long it runs.
        while (_waveParm > 1)
            _waveParm -= 1;

        SetWave(_waveParm, _effectPercent);
    }

    void SetWave(float waveParm, float effectPercent)
    {
        //waveParm 偏移范围 [-0.5, 0.5]
        waveParm -= 0.5f;

        //对effectPercent进行映射
        effectPercent = 0.2f + effectPercent * (-0.7f);

        // Offset y maps percent 0 to 0.2 and percent 1 to -0.5; for example 0.8 gives 0.2-0.56 =
        // -0.36.
        _effect_tianchong_mat1.SetTextureOffset("_Maintex", new Vector2(waveParm, effectPercent));
        _effect_tianchong_mat2.SetTextureOffset("_Maintex", new Vector2(waveParm, effectPercent));
    }

    void EffectFullGamePlay()
    {
        // Turning the object off and then on restarts its effect even when it is already active.
        _effect_full_during.SetActive(false);
        _effect_full_during.SetActive(true);

        _effect_full_notify.SetActive(true);

        GameManager.instance.curLevelManager.PrepareClearStep(_lockindex);
    }

    void ClickGamePlay()
    {
        _effect_dianji.SetActive(false);
        _effect_dianji.SetActive(true);

        _effect_full_during.SetActive(false);
        _effect_tianchong.SetActive(false);
        _effect_full_notify.SetActive(false);
    }

    IEnumerator UpdateDropShowFromFullToEmpty()
    {
        _effect_full_during.SetActive(false);
        GameManager.instance.curLevelManager.LoseClearStep(_lockindex);

        while (_timer <= 1)
        {
            float percentage = Mathf.Lerp(1.0f, 0.0f, _timer);
            SetWave(_waveParm, percentage);
            _timer += 2.0f*Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        _lockindex = -1;
        _timer = 0;
    }

    IEnumerator UpdateDropShowFloat(float start, float peak)
    {
        while (_timer <= 1)
        {
            float percentage;

            // The timer advances at twice deltaTime, so the bounce lasts about half a second: the
            // first quarter second moves from start to peak, the second quarter back again.
            if(_timer <= 0.5f)
                percentage = Mathf.Lerp(start, peak, 2.0f * _timer);
            else
                percentage = Mathf.Lerp(peak,start, 2.0f * (_timer - 0.5f));

            SetWave(_waveParm, percentage);
            _timer += 2.0f * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        _timer = 0;
    }
}
