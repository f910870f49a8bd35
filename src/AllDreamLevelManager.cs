/*
 * Chains this level's cutscenes: when the mist disappears it starts the environment cutscene and
 * the start cutscene, and each later cutscene is started from the previous one's completion
 * callback. The chain ends by switching the game from the loading to the starting state. Clearing
 * the mechanism plays a separate cutscene whose completion switches from the starting to the
 * ending state.
 */
using System.Collections.Generic;
using Slate;
using UnityEngine;


//0103last floor
public class AllDreamLevelManager : LevelManager
{
	public AllDreamLevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo, Dictionary<int, List<Dictionary<string, string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo)
	{

	}

	public override void MistDispearCallback()
	{
        // Started with Play(0) and no completion callback, so nothing waits on it; only the start
        // cutscene drives the chain.
        CutsceneController cameraCtrl = new CutsceneController();
        cameraCtrl.instance("EnvironmentCutscene");
        cameraCtrl.Play(0);

        CutsceneController ctrl = new CutsceneController();
		ctrl.instance("StartCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", playMiddleCutscene);
	}
	
	/// <summary>
	/// Replaces the base clearing; base.ClearMechanism is not called here.
	/// </summary>
	public override void ClearMechanism () {
		playClearCutscene();
	}

	private void playMiddleCutscene()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("MiddleCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", playEndCutscene);
	}

	private void playEndCutscene()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("EndCutscene");
		// The state switch is the final cutscene's completion callback, so it waits until all
		// three chained cutscenes have finished.
		ctrl.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchLoadingToStartingState);
	}

	private void playClearCutscene()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("ClearCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
	}
}
