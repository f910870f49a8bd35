/*
 * Plays the little girl's cutscenes: an idle loop, a doubt cutscene after a random idle wait, a
 * shock cutscene on request, and a named cutscene chosen through instance. While _status is
 * IsInIdle, Update plays the idle cutscene and adds frame time. Once the 10 to 15 second wait is
 * reached, it plays the doubt section once and stays IsInPlay until CallBackFunction1 returns it
 * to idle. The public play methods set IsInPlay and reset the timer, while Stop, Pause and
 * SampleCutscene set IsInIdle, so the idle count restarts after them. instance must be called
 * before any method that uses _cutsceneInstance.
 */
using UnityEngine;
using System;
using Slate;

public class LittleGirlCutsceneController : MonoBehaviour {
    static readonly object locker = new object();

	private static LittleGirlCutsceneController _theOnlyInstance;

    private GameObject _cutsceneGameObject;

    private Cutscene _cutsceneInstance;

    private Cutscene _cutsceneLittleGirlIsInIdle;

    private Cutscene _cutsceneLittleGirlIsInDoubt;

    private Cutscene _cutsceneLittleGirlIsInShock;

    private GameObject obj;

    private bool _ifHaveParameter;

    private LittleGirlState _status;

    private float _isInIdleTime;

    /// <summary>
    /// Seconds of idle before the doubt cutscene, drawn anew in Start and after each doubt run.
    /// </summary>
    private float _playLittleGirlCutsceneWaitTime;

    private enum LittleGirlState
    {
        IsInPlay,

        IsInIdle,

        IsInShock,
    };

    private LittleGirlCutsceneController() { }

    private event System.Action _onStop;

    void Start () 
    {

        // Set in Start; GetInstance before Start finds this component in the scene.
        _theOnlyInstance = this;

        _status = LittleGirlState.IsInIdle;

        // The three cutscene objects are found by these names, so the scene must contain them; a
        // missing Cutscene component is added.
        _cutsceneGameObject = GameObject.Find("LittleGirlShockCutscene");

        _cutsceneLittleGirlIsInShock = _cutsceneGameObject.GetAddComponent<Cutscene>();

        _cutsceneGameObject = GameObject.Find("LittleGirlIdleCutscene");

        _cutsceneLittleGirlIsInIdle = _cutsceneGameObject.GetAddComponent<Cutscene>();

        _cutsceneGameObject = GameObject.Find("LittleGirlDoubtCutscene");

        _cutsceneLittleGirlIsInDoubt = _cutsceneGameObject.GetAddComponent<Cutscene>();

        _playLittleGirlCutsceneWaitTime = UnityEngine.Random.Range(10f, 15f);
	}

	void Update () {

        if (_status == LittleGirlState.IsInIdle && _isInIdleTime < _playLittleGirlCutsceneWaitTime)
        {
            _isInIdleTime += Time.deltaTime;
            _cutsceneLittleGirlIsInIdle.Play();
        }

        if (_isInIdleTime >= _playLittleGirlCutsceneWaitTime && _status == LittleGirlState.IsInIdle)
        {
            _cutsceneLittleGirlIsInIdle.Stop();
            _cutsceneLittleGirlIsInDoubt.PlaySection("Intro", Cutscene.WrapMode.Once, CallBackFunction1);
            _isInIdleTime = 0f;
            _status = LittleGirlState.IsInPlay;
        }
	}

	/// <summary>
	/// Returns the component set in Start, or else finds one in the scene under the lock.
	/// </summary>
	public static LittleGirlCutsceneController GetInstance()
	{
		if(null == _theOnlyInstance)
		{
			lock(locker)
			{
				if(null == _theOnlyInstance)
				{
					_theOnlyInstance = FindObjectOfType<LittleGirlCutsceneController>();
				}
			}
		}
		return _theOnlyInstance;
	}

	/// <summary>
	/// Selects, by GameObject name, the target of the play, stop and query methods; unlike Start,
	/// it does not add a missing Cutscene.
	/// </summary>
	public void instance(string cutsceneName)
	{
		_cutsceneGameObject = GameObject.Find(cutsceneName);
		
		_cutsceneInstance = _cutsceneGameObject.GetComponent<Cutscene>();
	}

    /// <summary>
    /// Appends the number to the name, so ("Part", 2) plays section "Part2".
    /// </summary>
    public void PlayOnlyOneSection(string sectionName, int sectionNum)
    {
        _isInIdleTime = 0f;
        _status = LittleGirlState.IsInPlay;
        _cutsceneInstance.PlaySection(sectionName + sectionNum);
    }

    /// <summary>
    /// The shock status is set first, so Update stops counting idle time and CallBackFunction1 from
    /// the doubt cutscene leaves the state alone; CallBackFunction2 returns to idle after the
    /// shock.
    /// </summary>
    public void PlayLittleGirlShock()
    {
        _status = LittleGirlState.IsInShock;
        if (_cutsceneLittleGirlIsInDoubt.isActive)
        {
            _cutsceneLittleGirlIsInIdle.Stop();
            _cutsceneLittleGirlIsInDoubt.Stop();
        }
        if (_cutsceneLittleGirlIsInIdle.isActive)
        {
            _cutsceneLittleGirlIsInIdle.Stop();
        }
        _cutsceneLittleGirlIsInShock.PlaySection("Intro", _cutsceneLittleGirlIsInShock.defaultWrapMode, CallBackFunction2);
    }

	public void PlayOnlyOneSection(string sectionName)
	{
        _isInIdleTime = 0f;
        _status = LittleGirlState.IsInPlay;
		_cutsceneInstance.PlaySection(sectionName, _cutsceneInstance.defaultWrapMode, CallBackFunction);
	}

	public void PlayFromSection(string sectionName, int sectionNum)
	{
        _isInIdleTime = 0f;
        _status = LittleGirlState.IsInPlay;
        _cutsceneInstance.PlayFromSection(sectionName + sectionNum);
	}


	public void Play(float startTime, float endTime, Cutscene.WrapMode wrapMode, Cutscene.PlayingDirection playDirection = Cutscene.PlayingDirection.Forwards)
	{
        _isInIdleTime = 0f;
        _status = LittleGirlState.IsInPlay;
        _cutsceneInstance.Play(startTime, endTime, wrapMode, null, playDirection);
	}

	public void Play(float startTime = 0f)
	{
        _isInIdleTime = 0f;
        _status = LittleGirlState.IsInPlay;
        _cutsceneInstance.Play(startTime);
	}

	public void SampleCutscene(float sampleTime = 0f)
    {
        _status = LittleGirlState.IsInIdle;
		_cutsceneInstance.Sample(sampleTime);
    }

    /// <summary>
    /// Stop() calls this overload rather than the one with a default StopMode; both reset the state
    /// to idle.
    /// </summary>
    public void Stop()
    {
        _status = LittleGirlState.IsInIdle;
        _cutsceneInstance.Stop();
    }

	
	public void Stop(Cutscene.StopMode stopMode = Cutscene.StopMode.Skip)
	{
        _status = LittleGirlState.IsInIdle;
		_cutsceneInstance.Stop(stopMode);
	}

	public void Pause()
    {
        _status = LittleGirlState.IsInIdle;
		_cutsceneInstance.Pause();
    }

	
	public void Resume()
	{
        _isInIdleTime = 0f;
        _status = LittleGirlState.IsInPlay;
		_cutsceneInstance.Resume();
	}

    public void PlayReverse(float startTime, float endTime)
   {
        _isInIdleTime = 0f;
        _status = LittleGirlState.IsInPlay;
       _cutsceneInstance.PlayReverse(startTime, endTime);
   }

	
	public bool isPaused()
	{
		return _cutsceneInstance.isPaused;
	}
	
	public bool isActive()
	{
		return _cutsceneInstance.isActive;
    }


    /// <summary>
    /// End callback for PlayOnlyOneSection(string): returns to idle unless the shock cutscene is
    /// running, then raises _onStop.
    /// </summary>
    private void CallBackFunction()
    {
        if (!_cutsceneLittleGirlIsInShock.isActive)
        {
            _status = LittleGirlState.IsInIdle;
        }
        if (_onStop != null)
        {
            _onStop();
        }
    }
    /// <summary>
    /// Picks a new 10 to 15 second wait and returns to idle only when no shock is running or
    /// pending.
    /// </summary>
    private void CallBackFunction1()
    {
        if (!_cutsceneLittleGirlIsInShock.isActive && _status != LittleGirlState.IsInShock)
        {
            _playLittleGirlCutsceneWaitTime = UnityEngine.Random.Range(10f, 15f);
            _status = LittleGirlState.IsInIdle;
        }
    }

    private void CallBackFunction2()
    {
        if (!_cutsceneLittleGirlIsInShock.isActive)
        {
            _status = LittleGirlState.IsInIdle;
        }
    }
}
