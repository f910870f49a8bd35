/*
 * Runs a two-step level where step 2 stays locked until the cutscene chain after step 1 finishes.
 * Step 1 leads through BlueBoy, Photo1, Rain (which also stops the candlelight), Photo2 and
 * RainStop, and only RainStop sets _activate. Step 2 clears the level and plays RedGirl, Photo3
 * and Photo4 before the ending state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Slate;


public class PaintLevelManager : LevelManager {
    /// <summary>
    /// Gate for step 2. It is false after construction and after reset until PlayRainStop runs.
    /// </summary>
    private bool _activate;
    public PaintLevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo,Dictionary<int,List<Dictionary<string,string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo) {
        _activate = false;
    }

    public override void ActivateStep() {
        // Step 1 is active from the first frame. Finished steps are left alone, so a cleared step
        // is not reopened.
        if(_stepStates[1].process != StepState.StepProcess.STEP_FINISH) {
            _stepStates[1].process = StepState.StepProcess.STEP_ACTIVE;
        }
        if(_stepStates[2].process != StepState.StepProcess.STEP_FINISH) {
            // While _activate is false, step 2 is forced back to inactive every frame, so it
            // cannot be cleared before the rain sequence ends.
            _stepStates[2].process = _activate?StepState.StepProcess.STEP_ACTIVE:StepState.StepProcess.STEP_INACTIVE;
        }
    }

    /// <summary>
    /// Calls ResetStep and ResetMechanism rather than base.ResetLevel, then re-locks step 2.
    /// </summary>
    public override void ResetLevel() {
        ResetStep();
        ResetMechanism();
        _activate = false;
    }

    public override void ClearStep(int id) {
        _logClearSteps.Add(id);
        _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());
        UnisdkManager.Instance.SendPlayerCompleteStep(_logData);

        CutsceneController _control = new CutsceneController();
        // Ids other than 1 and 2 are only logged.
        switch (id) {
            case 1:
                //播放蓝色男孩动画
                _control.instance("BlueBoyCutscene");
                _control.PlaySectionAndGetResponse<int>("Intro", ClearStepCallback, id);
                break;
            case 2:
                //播放红色女孩动画
                ClearLevel();
                _control.instance("RedGirlCutscene");
                _control.PlaySectionAndGetResponse<int>("Intro", ClearStepCallback, id);
                break;
        }
    }

    /// <summary>
    /// Second link of each chain: id 1 continues to the photo and rain sequence, and id 2 to the
    /// final photos and the ending state.
    /// </summary>
    public override void ClearStepCallback(int id) {
        CutsceneController _control = new CutsceneController();
        switch (id) {
        case 1:
            _control.instance("Photo1Cutscene");
            _control.PlaySectionAndGetResponse("Intro",PlayRain);
            break;
        
        case 2:
            _control.instance("Photo3Cutscene");
            _control.PlaySectionAndGetResponse("Intro", PlayPhoto4);
            break;
        }
    }

    public void PlayRain() {//switch to rain scene
        CutsceneController _control = new CutsceneController();
        CutsceneController _control1 = new CutsceneController();
        CutsceneController _control2 = new CutsceneController();
        _control.instance("RainCutscene");
        // The rain cutscene, candlelight stop and CandlelightSound stop start together. Only the
        // rain cutscene's response continues the chain, to PlayPhoto2.
        _control.PlaySectionAndGetResponse("Intro", PlayPhoto2);
        _control1.instance("CandlelightStopCutscene");
        _control1.PlayOnlyOneSection("Intro");
        _control2.instance("CandlelightSound");
        _control2.Stop();
    }

    private void PlayPhoto2() {
        CutsceneController _control = new CutsceneController();
        CutsceneController _control1 = new CutsceneController();
        _control.instance("Photo2Cutscene");
        _control.PlaySectionAndGetResponse("Intro",PlayRainStop);
    }

    private void PlayRainStop() {//go back to destiny scene
        CutsceneController _control = new CutsceneController();
        _control.instance("RainStopCutscene");
        _control.PlayOnlyOneSection("Intro");
        // Last link of the step 1 chain; the next ActivateStep makes step 2 active.
        _activate = true;
    }

    private void PlayCandleLightStop() {
        CutsceneController _control = new CutsceneController();
        _control.instance("CandlelightStopCutscene");
        _control.PlayOnlyOneSection("Intro");
    }
    private void PlayPhoto4() {
        CutsceneController _control = new CutsceneController();
        _control.instance("Photo4Cutscene");
        _control.PlaySectionAndGetResponse("Intro",GameManager.instance.SwitchStartingToEndingState);
        
    }

}
