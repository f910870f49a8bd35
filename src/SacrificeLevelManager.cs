/*
 * Plays the sun and water sequence of this level. Clearing the mechanism restarts the sun
 * animation and plays the sunshine and environment cutscenes. Clearing any step clears the level,
 * hands that step's state to WaterEffectHandler and starts the water and sun-end effects.
 * ClearStepCallback grows the tree and leads to the ending state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Slate;


public class SacrificeLevelManager : LevelManager {
    public SacrificeLevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo,Dictionary<int,List<Dictionary<string,string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo) {
    }

    public override void ClearMechanism() {
        base.ClearMechanism();
        //太阳枢纽
        GameObject.Find("root/level_04/taiyang_effect_start/1").GetComponent<Animator>().Play("taiyang_a_2", -1, 0f);
        CutsceneController _control = new CutsceneController();
        _control.instance("SunShineEffectCutscene");
        _control.PlayOnlyOneSection("Intro");
        _control.instance("SceneEnviromentCutscene");
        _control.Play(0f);
    }

    public override void ClearStep(int id) {
        _logClearSteps.Add(id);
        _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());
        UnisdkManager.Instance.SendPlayerCompleteStep(_logData);
        
        ClearLevel();

        // The indexer throws KeyNotFoundException if id has no entry in _stepStates.
        WaterEffectHandler.instance.ss = _stepStates[id];

        CutsceneController _control1 = new CutsceneController();
        _control1.instance("taiyangxiaoshiCutscene");
        _control1.PlayOnlyOneSection("Intro");

        GameObject.Find("root/level_04/shuiliu_effect/1").GetComponent<Animator>().Play("liushui_a_1", -1, 0f);
        GameObject.Find("root/level_04/taiyang_effect_end/1").GetComponent<Animator>().Play("taiyang_a_4", -1, 0f);
        // One controller is rebound from yangguangCutscene to taiyangStartCutscene, and each is
        // played from time 0.
        CutsceneController _control = new CutsceneController();
        _control.instance("yangguangCutscene");
        _control.Play(0f);
        _control.instance("taiyangStartCutscene");
        _control.Play(0f);
    }

    public override void ClearStepCallback(int id) {
        GameObject.Find("root/level_04/tree_grow/tree_grow/leaf").GetComponent<ParticleSystem>().Play();
        CutsceneController _control = new CutsceneController();
        _control.instance("TreeCutscene");
        _control.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
    }
}
