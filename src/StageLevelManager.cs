/*
 * Drives one level on top of LevelManager and moves control through cutscene completion callbacks.
 * Each cleared step is logged and reported, then plays its own cutscene, whose end calls
 * ClearStepCallback. When the level check passes, the level is cleared and the scene root is
 * turned toward the camera. The turn's callback then starts a chain of two closing cutscenes that
 * ends in GameManager switching from the starting to the ending state. ActivateStep separately
 * recomputes which unfinished steps are currently active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * 星际穿越关卡控制器
 */
public class StageLevelManager : LevelManager {
    public StageLevelManager(int levelId,
                            Dictionary<int, List<Dictionary<string, string>>> levelInfo,
                            Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo,
                            Dictionary<int, List<Dictionary<string, string>>> mechanismInfo,
                            Dictionary<int, List<Dictionary<string, string>>> subtitleInfo) :
                            base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo) {
        
    }

    public override void ActivateStep() {
        // Finished steps are left alone. Every other step is made active only when both its
        // prerequisite step and its prerequisite mechanisms check out, so a step that was active
        // drops back to inactive if a check later fails.
        foreach (var state in _stepStates) {
            StepState step = state.Value;
            if(step.process == StepState.StepProcess.STEP_FINISH) {
                continue;
            }
            if(!CheckStep(step.preId) || !CheckMechanism(step.preMechanismDict)) {
                step.process = StepState.StepProcess.STEP_INACTIVE;
            }
            else {
                step.process = StepState.StepProcess.STEP_ACTIVE;
            }
        }
    }

    // 机关拖动接口
    public override void DragMechanism(int id, int direction) {
        // 暂时没有拖动机关
    }

    /**
     * 完成步骤逻辑
     */
    override public void ClearStep(int id) {
        // The report carries the whole cumulative list of cleared ids, not just this one; clearing
        // 1 then 3 sends "1", then "1,3".
        _logClearSteps.Add(id);
        _logData["steps"] = string.Join(",",_logClearSteps.ToArray().Select(i=>i.ToString()).ToArray());
        UnisdkManager.Instance.SendPlayerCompleteStep(_logData);

        // Ids outside 1 to 5 match no case and play nothing, so ClearStepCallback is never reached
        // and the level is not checked for completion from this call.
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        switch (id) {
            case 1:
                // 放下地球
                cutsceneController.instance("GlobeCutscene");
                cutsceneController.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
                break;
            case 2:
                // 放下壁画
                cutsceneController.instance("PaintingCutscene");
                cutsceneController.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
                break;
            case 3:
                // 放下盾牌
                cutsceneController.instance("ShieldCutscene");
                cutsceneController.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
                break;
            case 4:
                // 放下椅子
                cutsceneController.instance("ChairDieCutscene");
                cutsceneController.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
                break;
            case 5:
                // 放下法杖
                cutsceneController.instance("MaceDieCutscene");
                cutsceneController.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
                break;
        }
    }

    override public void ClearStepCallback(int id) {
        // Runs after each step cutscene ends. Nothing happens until CheckLevel reports the whole
        // level done.
        if (CheckLevel()) {
            // 完成关卡操作
            ClearLevel();
            // 场景回正
            GameObject root = GameObject.Find("root");
            GameObject camera = GameObject.Find("Main Camera_ARkit");
            Vector3 targetDir = root.transform.position - camera.transform.position;
            targetDir.y = 0;
            // Horizontal vector from the root to the main camera; y is zeroed so LookRotation
            // yields a heading only.
            Vector3 cameraArea = Camera.main.transform.position - root.transform.position;
            cameraArea.y = 0;
            Quaternion targetRot = Quaternion.LookRotation(cameraArea, Vector3.up);
            Vector3 targetEulerAngles = targetRot.eulerAngles;
            // The turn the root needs to face the camera, with a 90 degree offset, wrapped into
            // -180..180 so the rotation takes the short way. Euler y values lie in 0..360, so the
            // raw value lies in -450..270 and one wrap is enough. Example: target 10, root 300
            // gives 10 - 300 - 90 = -380, then +360 = -20.
            float finalAngle = targetEulerAngles.y - root.transform.rotation.eulerAngles.y - 90f;
            if (finalAngle > 180) {
                finalAngle -= 360;
            }
            else if (finalAngle < -180) {
                finalAngle += 360;
            }
            Debug.Log("############ target angle:" + targetEulerAngles.y.ToString());
            Debug.Log("############ delta angle:" + finalAngle.ToString());
            // Rotates the root by the wrapped angle with a duration argument of 1 and passes
            // playWutai_1Cutscene as the completion callback.
            GameManager.instance.RotateRoundY(root, finalAngle, 1f, playWutai_1Cutscene);
        }
    }

    /// <summary>
    /// Plays the stage cutscene, then the salute cutscene, whose end hands control to GameManager
    /// to switch to the ending state.
    /// </summary>
    public void playWutai_1Cutscene() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("wutai_1Cutscene");
        cutsceneController.PlaySectionAndGetResponse("Intro", playSaluteCutscene);
    }

    private void playSaluteCutscene() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("SaluteCutscene");
        cutsceneController.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
    }

    private void playEndAudioCutscene() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("EndAudioCutscene");
        cutsceneController.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
    }

    private void DragMechanismCallback(int direction) {
        // 暂时没有拖动机关
    }
}
