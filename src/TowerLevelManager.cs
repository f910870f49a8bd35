/*
 * Runs another level on top of LevelManager. Here the level counts as done on the step check
 * alone, and the mechanism check reports false. Once the loading mist clears, an environment
 * cutscene starts and the game enters its starting state. Each cleared step is reported and plays
 * its own cutscene, whose end rechecks the level. When the level is done, it is cleared and a
 * two-part ending plays before the switch to the ending state.
 */
using System.Collections.Generic;
using System.Linq;

/**
 * 古塔关卡控制器
 */
public class TowerLevelManager : LevelManager {
    public TowerLevelManager(int levelId,
                            Dictionary<int, List<Dictionary<string, string>>> levelInfo,
                            Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo,
                            Dictionary<int, List<Dictionary<string, string>>> mechanismInfo,
                            Dictionary<int, List<Dictionary<string, string>>> subtitleInfo) :
                            base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo) {
        
    }

    /// <summary>
    /// CheckLevel below consults only the step check, never this one.
    /// </summary>
    override public bool CheckMechanism() {
        return false;
    }

    override public bool CheckLevel() {
        if(!CheckStep()) {
            return false;
        }
        return true;
    }

    override public void MistDispearCallback() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("EnvironmentCutscene");
        // No completion callback is given, so the state switch on the next line is not chained to
        // this cutscene's end.
        cutsceneController.PlayOnlyOneSection("Intro");
        GameManager.instance.SwitchLoadingToStartingState();
    }

    /**
     * 完成步骤逻辑
     */
    override public void ClearStep(int id) {
        _logClearSteps.Add(id);
        // The report carries the cumulative list of cleared ids; clearing 1 then 2 sends "1", then
        // "1,2".
        _logData["steps"] = string.Join(",",_logClearSteps.ToArray().Select(i=>i.ToString()).ToArray());
        UnisdkManager.Instance.SendPlayerCompleteStep(_logData);

        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        // Ids outside 1 to 5 play nothing and never reach ClearStepCallback, so the level
        // completion check is skipped for them.
        switch (id) {
            case 1:
                // 底层完成
                cutsceneController.instance("BottomLayerComplete");
                cutsceneController.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
                break;
            case 2:
                // 中层完成1
                cutsceneController.instance("MiddleLayerComplete2");
                cutsceneController.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
                break;
            case 3:
                // 中层完成2
                cutsceneController.instance("MiddleLayerComplete1");
                cutsceneController.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
                break;
            case 4:
                // 最顶层
                cutsceneController.instance("TopLayerPre");
                cutsceneController.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
                break;
            case 5:
                // 顶层完成
                cutsceneController.instance("TopLayerComplete");
                cutsceneController.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
                break;
        }
    }

    override public void ClearStepCallback(int id) {
        // Only the callback that runs once every step passes clears the level and starts the
        // ending.
        if (CheckLevel()) {
            // 完成关卡操作
            ClearLevel();
            // 结局动画
            PlayEndCutscene1();
        }
    }

    private void PlayEndCutscene1() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        // One controller is reused. The looping cutscene is started without a callback, then the
        // controller is repointed at the tower-down cutscene, whose end leads to PlayEndCutscene2.
        cutsceneController.instance("EndCut_Loop");
        cutsceneController.PlayOnlyOneSection("Intro");

        cutsceneController.instance("EndCut1_TowerDown");
        cutsceneController.PlaySectionAndGetResponse("Intro", PlayEndCutscene2);

    }

    private void PlayEndCutscene2() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("EndCut2_Heart");
        // End of the ending chain: control passes to GameManager to move from the starting to the
        // ending state.
        cutsceneController.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
    }
}
