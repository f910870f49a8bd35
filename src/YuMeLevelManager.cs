/*
 * Plays the level as one fixed cutscene chain that starts when the loading mist clears; no step
 * handling is overridden here. Each method instantiates a named cutscene and passes the next
 * method as its completion callback. The order is: architecture-up, 10001 parts 1 to 3, heart
 * complete, 10001 part 4, turned, 10006 parts 1 and 2, and finally GameManager's switch to the
 * ending state. The switch to the starting state is issued right after the first cutscene is
 * requested, not when it ends.
 */
using UnityEngine;

/**
 * 寓谜之殇关卡控制器
 */
public class YuMeLevelManager : LevelManager {
    public YuMeLevelManager(int levelId,
                            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> levelInfo,
                            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> levelProcessInfo,
                            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> mechanismInfo,
                            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> subtitleInfo) :
                            base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo) {
        
    }

    override public void MistDispearCallback() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("ArchitectureUpCutscene");
        // The rest of the chain begins only when this cutscene reports its end.
        cutsceneController.PlaySectionAndGetResponse("Intro", play10001Cutscene1);
        GameManager.instance.SwitchLoadingToStartingState();
    }

    private void play10001Cutscene1() {
        // A separate controller first stops the idle cutscene and then starts the float cutscene
        // from time 0. These run beside the chain rather than in it, before the first 10001 part
        // starts.
        Slate.CutsceneController lcController = new Slate.CutsceneController();
        lcController.instance("LittleIdleCutscene");
        lcController.Stop();
        lcController.instance("007floatCutscene");
        lcController.Play(0f);

        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("10001Cutscene1");
        cutsceneController.PlaySectionAndGetResponse("Intro", play10001Cutscene2);
    }

    private void play10001Cutscene2() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("10001Cutscene2");
        cutsceneController.PlaySectionAndGetResponse("Intro", play10001Cutscene3);
    }

    private void play10001Cutscene3() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("10001Cutscene3");
        cutsceneController.PlaySectionAndGetResponse("Intro", playHeartComplete);
    }

    /// <summary>
    /// Sits between 10001 parts 3 and 4 in the chain, so reordering these callbacks changes the
    /// story order.
    /// </summary>
    private void playHeartComplete() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("HeartCompleteCutscene");
        cutsceneController.PlaySectionAndGetResponse("Intro", play10001Cutscene4);
    }

    private void play10001Cutscene4() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("10001Cutscene4");
        cutsceneController.PlaySectionAndGetResponse("Intro", playTurned);
    }

    private void playTurned() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("TurnedCutscene");
        // Leads into the 10006 parts, the last stretch before the state switch.
        cutsceneController.PlaySectionAndGetResponse("Intro", play10006Cutscene1);
    }

    private void play10006Cutscene1() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("10006Cutscene1");
        cutsceneController.PlaySectionAndGetResponse("Intro", play10006Cutscene2);
    }

    private void play10006Cutscene2() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("10006Cutscene2");
        // Last link: when this cutscene ends, GameManager moves the game from the starting to the
        // ending state.
        cutsceneController.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
    }

    private void playWaitCutscene() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("WaitCutscene");
        cutsceneController.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
    }

    private void play10006Cutscene3() {
        Slate.CutsceneController cutsceneController = new Slate.CutsceneController();
        cutsceneController.instance("10006Cutscene3");
        cutsceneController.PlayOnlyOneSection("Intro");
    }
}
