/*
 * Runs a level in which steps 1 and 2 can be cleared in either order; clearing the second of the
 * pair plays a book and house cutscene chain that sets _activate, which ActivateStep uses to
 * enable step 3. Clearing step 4 clears the level and plays cutscenes ending in the switch to the
 * ending state. PrepareClearStep and LoseClearStep drive a stone blink cutscene for steps 1 and 2.
 * Each ClearStep first reports the cleared step ids through UnisdkManager.
 */
using System.Collections.Generic;
using System.Linq;
using Slate;
using UnityEngine;

public class DeskLevelManager : LevelManager
{
	private bool _activate;

	public DeskLevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo, Dictionary<int, List<Dictionary<string, string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo)
    {
		_activate = false;
	}

	public override void ResetLevel()
	{
		ResetStep();
		ResetMechanism();
		_activate = false;
	}

	public override void ActivateStep()
	{
		// The base sets every step first; step 3 is then overridden by _activate unless it is
		// already finished.
		base.ActivateStep();
		if (_stepStates[3].process != StepState.StepProcess.STEP_FINISH)
			_stepStates[3].process = _activate ? StepState.StepProcess.STEP_ACTIVE : StepState.StepProcess.STEP_INACTIVE;
	}

	public override void ClearStep(int id)
	{
		_logClearSteps.Add(id);

		_logData["steps"] = string.Join(",",_logClearSteps.ToArray().Select<int, string>((i) => i.ToString()).ToArray<string>());
		UnisdkManager.Instance.SendPlayerCompleteStep(_logData);

		CutsceneController ctrl = new CutsceneController();
		CutsceneController stoneCtrl = new CutsceneController();
		switch (id)
		{
			case 1:
				ctrl.instance("candlelightCutscene");
				// Relies on the other step already being finished: whichever of steps 1 and 2
				// clears second starts the book chain, while the first only plays its own section
				// and the stone blink.
				if (_stepStates[2].process == StepState.StepProcess.STEP_FINISH)
				{
					ctrl.PlaySectionAndGetResponse("Intro", playBookCutscene);
					GameObject.Find("root/level_07/stone_blink").SetActive(false);
					stoneCtrl.instance("StoneExplosionCutscene");
					stoneCtrl.PlayOnlyOneSection("Intro");

                }
				else
				{
					// After the candle section starts, the same controller is rebound to the blink
					// cutscene and played with Play(0).
					ctrl.PlayOnlyOneSection("Intro");
					ctrl.instance("stone_blinkCutscene");
					ctrl.Play(0);
				}
				break;
			case 2:
				ctrl.instance("apple_starCutscene");
				if (_stepStates[1].process == StepState.StepProcess.STEP_FINISH)
				{
					ctrl.PlaySectionAndGetResponse("Intro", playBookCutscene);
					// Unlike the step 1 branch, this one also hides scene_07_005.
					GameObject.Find("root/level_07/scene_07_005").SetActive(false);
					GameObject.Find("root/level_07/stone_blink").SetActive(false);
					stoneCtrl.instance("StoneExplosionCutscene");
					stoneCtrl.PlayOnlyOneSection("Intro");
				}
				else
				{
					ctrl.PlayOnlyOneSection("Intro");
					ctrl.instance("stone_blinkCutscene");
					ctrl.Play(0);
				}
				break;
			case 3:
				ctrl.instance("scene_07_004Cutscene");
				ctrl.PlayOnlyOneSection("Intro");
				break;
			case 4:
                // ClearLevel is called before the final cutscenes start, not from their callbacks.
                ClearLevel();
				ctrl.instance("scene_07_002Cutscene");
				ctrl.PlaySectionAndGetResponse("Intro", playGoddessShowCutscene);
				break;
		}
	}

	private void playGoddessShowCutscene()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("goddess_showCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
	}

	private void playEndAudio()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("EndAudioCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
	}


	private void playBookCutscene()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("BookCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", playHouseCutscene);
	}

	private void playHouseCutscene()
    {
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("houseCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", ActivateStep3);
	}

	/// <summary>
	/// Sets the flag only; step 3 changes on the next ActivateStep call.
	/// </summary>
	private void ActivateStep3()
	{
		_activate = true;
	}

	/// <summary>
	/// Only steps 1 and 2 react, by playing the blink cutscene's Intro section; other ids do
	/// nothing.
	/// </summary>
	public override void PrepareClearStep(int id)
	{
		CutsceneController ctrl = new CutsceneController();
		switch (id)
		{
			case 1:
			case 2:
				ctrl.instance("stone_blinkCutscene");
				ctrl.PlayOnlyOneSection("Intro");
				break;
		}
	}

	/// <summary>
	/// Also reached from NewTriggerUIManager's drain coroutine through the current level manager;
	/// for steps 1 and 2 it plays the blink cutscene with Play(0).
	/// </summary>
	public override void LoseClearStep(int id)
	{
		CutsceneController ctrl = new CutsceneController();
		switch (id)
		{
			case 1:
			case 2:
				ctrl.instance("stone_blinkCutscene");
				ctrl.Play(0);
				break;
		}
	}
}
