/*
 * Ends the final level as soon as any step is cleared: the step is reported, PlayCutscene plays,
 * and its response switches to the ending state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Slate;


public class LastLevelManager : LevelManager {
    public LastLevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo,Dictionary<int,List<Dictionary<string,string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo) {
    }

    public override void ClearStep(int id) {
        _logClearSteps.Add(id);
        _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());
        UnisdkManager.Instance.SendPlayerCompleteStep(_logData);


        CutsceneController _control = new CutsceneController();
        _control.instance("PlayCutscene");
        _control.PlaySectionAndGetResponse<int>("Intro",ClearStepCallback,id);
    }
    /// <summary>
    /// The id is ignored, so every cleared step leads to the same ending.
    /// </summary>
    public override void ClearStepCallback(int id) {
            GameManager.instance.SwitchStartingToEndingState();
    }
}
