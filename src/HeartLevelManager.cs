/*
 * Drives the heart level's cutscenes. Clearing the mechanism plays a fall cutscene and starts
 * particle effects found by scene path. Clearing any step reports it, clears the level and chains
 * two cutscenes into the ending state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Slate;


public class HeartLevelManager : LevelManager {
    public HeartLevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo, Dictionary<int,List<Dictionary<string,string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo) {
    }
    public override void ClearMechanism() {
        base.ClearMechanism();
        CutsceneController _control = new CutsceneController();
        _control.instance("JiguanFallCutscene");
        _control.PlayOnlyOneSection("Intro");

        // GameObject.Find returns null for a missing or inactive object, so each path must resolve
        // to an active object carrying a ParticleSystem, or the call throws.
        GameObject.Find("root/level_02/hebing/jiguan/ring").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_02/hebing/jiguan/saoguang").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_02/hebing/jiguan/lz").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_02/hebing/jiguan/ci").GetComponent<ParticleSystem>().Play();
        GameObject.Find("root/level_02/hebing/jiguan/gaoliang").GetComponent<ParticleSystem>().Play();
    }
    public override void ClearStep(int id) {
        _logClearSteps.Add(id);
        _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());
        UnisdkManager.Instance.SendPlayerCompleteStep(_logData);

        // Every step id clears the level. The id only travels through the cutscene response into
        // ClearStepCallback, which ignores it.
        ClearLevel();
        CutsceneController _control = new CutsceneController();
        _control.instance("Cutscene");
        _control.PlaySectionAndGetResponse<int>("Intro",ClearStepCallback,id);
    }

    public override void ClearStepCallback(int id) {
        CutsceneController _control = new CutsceneController();
        _control.instance("FallCutscene");
        _control.PlaySectionAndGetResponse("Intro",GameManager.instance.SwitchStartingToEndingState);
    }

    /// <summary>
    /// Starts StoneBuildingCutscene with the ending-state response, then rebinds the same
    /// controller to HeartUpCutscene and plays its Section4.
    /// </summary>
    private void HearUp() {
        CutsceneController _control = new CutsceneController();
        _control.instance("StoneBuildingCutscene");
        _control.PlaySectionAndGetResponse("Intro",GameManager.instance.SwitchStartingToEndingState);
        _control.instance("HeartUpCutscene");
        _control.PlayOnlyOneSection("Section4");

    }
}
