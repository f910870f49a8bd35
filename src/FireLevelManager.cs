/*
 * Runs a timed fire level. Once MistDispearCallback starts the clock, ActivateStep fires scheduled
 * events at 5, 30, 55 and 80 seconds. The last three events each threaten one unfinished step (4,
 * 1, then 3) with a cutscene. That cutscene's response plays a laugh, and the laugh's response
 * marks the step burned, after which ActivateStep keeps it finished. ClearStep reports the step
 * and plays its death cutscene. For steps 1, 3 and 4 it also pauses the matching threat cutscene,
 * and step 5 clears the level and leads to the ending state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Slate;
 


public class FireLevelManager : LevelManager {
    /// <summary>
    /// Seconds since MistDispearCallback. It stays at 0 until then, because ActivateStep adds
    /// Time.deltaTime only while _timerStart is true.
    /// </summary>
    private float _timer;
    private bool _timerStart;

    /// <summary>
    /// Events keyed by trigger second. SortedList keeps the keys ascending, so _timerFuncIndex can
    /// walk Keys and Values by position.
    /// </summary>
    private SortedList<int, Action> _timerFunc;
    private int _timerFuncIndex;


    /// <summary>
    /// True per step id once SetStepStateFire has burned that step.
    /// </summary>
    private Dictionary<int, bool> _stepStateFire;
    public FireLevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo, Dictionary<int,List<Dictionary<string,string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo) {
        _timer = 0f;
        _timerStart = false;

        _timerFunc = new SortedList<int, Action>();
        _timerFunc.Add(5, Fire1);
        _timerFunc.Add(30, Fire2);
        _timerFunc.Add(55, Fire3);
        _timerFunc.Add(80, Fire4);
        _timerFuncIndex = 0;

        _stepStateFire = new Dictionary<int, bool>();
        // Copies the step ids present at construction, so the indexer lookups in ActivateStep and
        // ResetLevel find every key.
        foreach(var i in _stepStates) {
            _stepStateFire.Add(i.Key, false);
        }
    }

    /// <summary>
    /// Also rewinds the schedule: the timer stops at 0 until the mist callback runs again, and all
    /// burn flags are cleared, so every event can fire again.
    /// </summary>
    public override void ResetLevel() {
        ResetStep();
        ResetMechanism();
        _timer = 0f;
        _timerStart = false;
        _timerFuncIndex = 0;
        foreach(var i in _stepStates) {
            _stepStateFire[i.Key] = false;
        }
    }

    public override void MistDispearCallback() {
        _timerStart = true;
        GameManager.instance.SwitchLoadingToStartingState();

    }

    public override void ActivateStep() {
        if(_timerStart) {
            _timer += Time.deltaTime;
        }

        // At most one event fires per call. Example: _timer at 30.02 with index 1 runs Fire2 and
        // moves to index 2, whose key of 55 then waits.
        if(_timerFuncIndex < _timerFunc.Count && _timer >= _timerFunc.Keys[_timerFuncIndex]) {
            _timerFunc.Values[_timerFuncIndex]();
            _timerFuncIndex++;
        }

        // A burned step is forced to STEP_FINISH every frame, overriding anything else. Otherwise
        // an inactive step becomes active once its prerequisite steps and mechanisms check out.
        // Changes made through ParseStepState update the stored entry.
        foreach(KeyValuePair<int,StepState> item in _stepStates) {
            StepState ParseStepState = item.Value;
            if(_stepStateFire[item.Key]) {
                ParseStepState.process = StepState.StepProcess.STEP_FINISH;
            }
            else if(ParseStepState.process == StepState.StepProcess.STEP_INACTIVE
                && CheckStep(ParseStepState.preId) && CheckMechanism(ParseStepState.preMechanismDict)) {
                ParseStepState.process = StepState.StepProcess.STEP_ACTIVE;
            }
        }
    }

    public override void ClearStep(int id) {
        _logClearSteps.Add(id);
        // Joins the logged step ids with commas, e.g. ids 1 and 3 give a string such as "1,3".
        _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());
        UnisdkManager.Instance.SendPlayerCompleteStep(_logData);

        
        CutsceneController _control1 = new CutsceneController();
        CutsceneController _control2 = new CutsceneController();
        // Step 2 only plays its cutscene, step 5 finishes the level, and any other id is only
        // logged.
        switch (id){
            case 1: 
                _control1 .instance("ChessboardDieCutscene");
                _control1.PlaySectionAndGetResponse("Intro",PlayStopPoint1);
            break;
            case 2: 
                _control1.instance("MirrorDieCutscene");
                _control1.PlayOnlyOneSection("Intro");
            break;
            case 3: 
                _control1.instance("LuteDieCutscene");
                _control1.PlaySectionAndGetResponse("Intro",PlayStopPoint3);
            break;
            case 4: 
                _control1.instance("PaintingDieCutscene");
                _control1.PlaySectionAndGetResponse("Intro",PlayStopPoint4);
            break;
            case 5:
                ClearLevel();
                _control1.instance("PhotoFireCutscene");
                _control1.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
            break;
        }
    }

    private void playEndAudio() {
        CutsceneController _control = new CutsceneController();
        _control.instance("EndAudioCutscene");
        _control.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
    }

    /// <summary>
    /// Response of the laugh cutscene. The flag it sets takes effect on the next ActivateStep.
    /// </summary>
    private void SetStepStateFire(int id){
        _stepStateFire[id] = true;
    }

    private void playManLaugh(int id) {
        CutsceneController _control = new CutsceneController();
        _control.instance("ManLaughCutscene");
        _control.PlaySectionAndGetResponse<int>("Intro",SetStepStateFire,id);
    }

    /// <summary>
    /// Pauses scene_10_005Cutscene, the threat Fire2 starts against step 4, and plays its stop
    /// cutscene.
    /// </summary>
    private void PlayStopPoint4() {
        CutsceneController _control1 = new CutsceneController();
        CutsceneController _control2 = new CutsceneController();
        _control1.instance("scene_10_005Cutscene");
        _control1.Pause();
        _control2.instance("scene_10_005StopCutscene");
        _control2.PlayOnlyOneSection("Intro");
    }
    /// <summary>
    /// Same pattern for step 3, pausing the threat started by Fire4.
    /// </summary>
    private void PlayStopPoint3() {
        CutsceneController _control1 = new CutsceneController();
        CutsceneController _control2 = new CutsceneController();
        _control1.instance("scene_10_003Cutscene");
        _control1.Pause();
        _control2.instance("scene_10_003StopCutscene");
        _control2.PlayOnlyOneSection("Intro");
    }
    /// <summary>
    /// Same pattern for step 1, pausing the threat started by Fire3.
    /// </summary>
    private void PlayStopPoint1() {
        CutsceneController _control1 = new CutsceneController();
        CutsceneController _control2 = new CutsceneController();
        _control1.instance("scene_10_004Cutscene");
        _control1.Pause();
        _control2.instance("scene_10_004StopCutscene");
        _control2.PlayOnlyOneSection("Intro");
    }

    // Step调用
    private void Fire1() {
        CutsceneController _control = new CutsceneController();
        _control.instance("BonFireStartCutscene");
        _control.PlayOnlyOneSection("Intro");
        
    }

    private void Fire2() {
        // At 30 s, threatens step 4 unless it is already finished. The step id travels through
        // both responses to SetStepStateFire.
        if(_stepStates[4].process != StepState.StepProcess.STEP_FINISH) {
            CutsceneController _control = new CutsceneController();
            _control.instance("scene_10_005Cutscene");
            _control.PlaySectionAndGetResponse<int>("Intro",playManLaugh,4);
        }
    }
    private void Fire3() {
        // At 55 s, the same for step 1.
        if(_stepStates[1].process != StepState.StepProcess.STEP_FINISH) {
            CutsceneController _control = new CutsceneController();
            _control.instance("scene_10_004Cutscene");
            _control.PlaySectionAndGetResponse<int>("Intro",playManLaugh,1);
        }
    }
    private void Fire4() {
        // At 80 s, the same for step 3.
        if(_stepStates[3].process != StepState.StepProcess.STEP_FINISH) {
            CutsceneController _control = new CutsceneController();
            _control.instance("scene_10_003Cutscene");
            _control.PlaySectionAndGetResponse<int>("Intro",playManLaugh,3);
        }
    }
}
