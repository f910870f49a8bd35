/*
 * Handles the finish of this level. Clearing any step reports it, clears the level, plays a
 * keypoint cutscene and starts the unlock particle effects. The cutscene's response runs a whale
 * jump that vibrates the device, and the jump's own response shows the dirt lens and switches to
 * the ending state. When the end subtitle goes, the game returns to loading and the subtitle
 * object is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Slate;

public class ILevelManager : LevelManager {
    public ILevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo,Dictionary<int,List<Dictionary<string,string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo) {
    }

    public override void ClearStep(int id) {
        _logClearSteps.Add(id);
        _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());
        UnisdkManager.Instance.SendPlayerCompleteStep(_logData);
        

        ClearLevel();
        CutsceneController _control = new CutsceneController();
        _control.instance("KeypointCutscene");
        _control.PlaySectionAndGetResponse<int>("Intro", ClearStepCallback, id);

        // 解锁特效
        GameObject.Find("root/level_01/hebing_effect/1/Particle System (2)").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_01/hebing_effect/1/Particle System").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_01/hebing_effect/1/2").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_01/hebing_effect/1/Particle System (3)").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_01/hebing_effect/1/1").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_01/hebing_effect/1/1 (1)").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_01/hebing_effect/1/ring02 (1)").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_01/hebing_effect/1/ring02 (2)").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_01/hebing_effect/1/ring02 (3)").GetComponent<ParticleSystem>().Play();
    }

    public override void ClearStepCallback(int id) {
        WhaleJumpStart();
        
    }

    private void WhaleJumpStart() {
        CutsceneController _control = new CutsceneController();
        _control.instance("WhaleJumpCutscene");
        _control.PlaySectionAndGetResponse("Intro", WhaleJumpIntoWater);
        // Vibrates right after the whale cutscene starts, not when it ends.
        Handheld.Vibrate();
    }

    private void WhaleJumpIntoWater() {
        DirtlensManager.Instance.DirtAppear();
        GameManager.instance.SwitchStartingToEndingState();
    }

    /*
     * 结束字幕消失前调
     */
    public override void EndSubtitleDispearCallback() {
        Debug.Log("i level request review");
        // isPerform is cleared before the state switch and the destroy. Unity carries out Destroy
        // at the end of the frame, so the object still exists for the rest of this call.
        _endSubtitleManager.isPerform = false;
        GameManager.instance.SwitchEndingToLoadingState();

        GameObject.Destroy(_endSubtitleManager.gameObject);
    }
}
