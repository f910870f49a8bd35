/*
 * Runs a level with two groups of mechanisms, ids 7 to 9 and 10 to 12, each solved when every
 * member sits at its configured clear position and is not cooling down. Solving the first group
 * plays a chain of little-girl cutscenes that ends by setting _activate; step 1 becomes active
 * only when _activate is set and the second group is solved. Clearing step 1 hides the main UI and
 * plays a chain that ends in the switch to the ending state. When the mist disappears an intro
 * chain starts and the loading-to-starting switch happens at once.
 */
using System.Collections.Generic;
using Slate;
using UnityEngine;


//04轮回
public class CycleLevelManager : LevelManager
{
	/// <summary>
	/// Set only when the first group's chain reaches playLittleGirlIdleCutscene1; ResetLevel clears
	/// it again.
	/// </summary>
	private bool _activate;

	public CycleLevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo, Dictionary<int, List<Dictionary<string, string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo)
	{
		_activate = false;
	}

	public override void ActivateStep()
	{
		// Step 1 needs both this check and _activate; e.g. solving 10 to 12 before the first chain
		// finishes leaves step 1 inactive at this call.
		var flag = CheckAfterMechanism();
		if (_stepStates[1].process != StepState.StepProcess.STEP_FINISH)
		{
			_stepStates[1].process = _activate && flag ? StepState.StepProcess.STEP_ACTIVE : StepState.StepProcess.STEP_INACTIVE;
		}
	}

	/// <summary>
	/// Does not call base.ResetLevel; it resets steps and mechanisms directly and clears _activate.
	/// </summary>
	public override void ResetLevel()
	{
		ResetStep();
		ResetMechanism();
		_activate = false;
	}

	public override void MistDispearCallback()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("IntoTheClassCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", playLittleGirlCutscene);
		// The state switch is not chained behind the cutscene, so it happens right after the intro
		// starts rather than after it ends.
		GameManager.instance.SwitchLoadingToStartingState();
	}

    /// <summary>
    /// Requests a review from GameManager between marking the subtitle as no longer performing and
    /// destroying its object.
    /// </summary>
    public override void EndSubtitleDispearCallback()
    {
        _endSubtitleManager.isPerform = false;
        GameManager.instance.RequestReview();
        GameObject.Destroy(_endSubtitleManager.gameObject);
    }

	public override void SwitchEndingToLoadingState()
	{
		ARManager.Instance._enablePause = true;//显示暂停按钮
        base.SwitchEndingToLoadingState();
    }

    private void playLittleGirlCutscene()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("LittleGirlCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", playLittleGirlWalkToIdleCutscene);
	}

	private void playLittleGirlWalkToIdleCutscene()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("LittleGirlWalkToIdleCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", playLittleGirlIdleCutscene);
	}
	
	private void playLittleGirlWalkToIdleCutscene1()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("LittleGirlWalkToIdleCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", playLittleGirlIdleCutscene1);
	}


	private void playLittleGirlIdleCutscene()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("LittleGirlIdleCutscene");
		// Passing null ends the intro chain here; playLittleGirlIdleCutscene1 later stops this
		// cutscene by name before starting the second idle.
		ctrl.PlaySectionAndGetResponse("Intro", null);
	}

	private void playLittleGirlIdleCutscene1()
	{
		// Reached only at the end of the first group's chain; this is what lets ActivateStep
		// enable step 1.
		_activate = true;
		CutsceneController stopCtrl = new CutsceneController();
		CutsceneController ctrl = new CutsceneController();
		stopCtrl.instance("LittleGirlIdleCutscene");
		stopCtrl.Stop();
		ctrl.instance("LittleGirlIdleCutscene2");
		ctrl.PlaySectionAndGetResponse("Intro", null);
	}

	private void playLittleGirlIdleToWalkCutscene1()
	{
		
		CutsceneController ctrl = new CutsceneController();
		CutsceneController stopCtrl = new CutsceneController();
		stopCtrl.instance("LittleGirlIdleCutscene");
		stopCtrl.Stop();
		ctrl.instance("LittleGirlIdleToWalkCutscene1");
		ctrl.PlaySectionAndGetResponse("Intro", playLittleGirlCutscene1);
	}

	private void playLittleGirlIdleToWalkCutscene2()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("LittleGirlIdleToWalkCutscene2");
		ctrl.PlaySectionAndGetResponse("Intro", playLittleGirlCutscene2);
	}

	private void playLittleGirlCutscene1()
	{
		
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("LittleGirlCutscene1");
		ctrl.PlaySectionAndGetResponse("Intro", playLittleGirlIdleCutscene1);
	}

	private void playLittleGirlCutscene2()
	{
        CutsceneController stopCtrl = new CutsceneController();
        stopCtrl.instance("LittleGirlIdleCutscene2");
        stopCtrl.Stop();
        CutsceneController ctrl = new CutsceneController();
		ctrl.instance("LittleGirlCutscene2");
		ctrl.PlaySectionAndGetResponse("Intro", playHeartCutscene);
	}

	private void playHeartCutscene()
	{
		// Starts the third idle, the door and the heart cutscenes together; only the heart
		// cutscene's completion continues the chain, and playLittleGirlTouchCutscene stops the
		// third idle.
		CutsceneController ctrlD = new CutsceneController();
		CutsceneController ctrlH = new CutsceneController();
		CutsceneController ctrlStop = new CutsceneController();
        ctrlStop.instance("LittleGirlIdleCutscene3");
        ctrlStop.PlayOnlyOneSection("Intro");
        ctrlD.instance("HeartDoorCutscene");
        ctrlH.instance("HeartCutscene");
		ctrlD.PlaySectionAndGetResponse("Intro",null);
		ctrlH.PlaySectionAndGetResponse("Intro", playLittleGirlTouchCutscene);
	}


	private void playLittleGirlTouchCutscene()
	{
		CutsceneController ctrl = new CutsceneController();
		CutsceneController ctrlStop = new CutsceneController();
		ctrlStop.instance("LittleGirlIdleCutscene3");
		ctrlStop.Stop();
		ctrl.instance("TouchHeartCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
	}
	private void playLastAudio()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("EndAudioCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", GameManager.instance.SwitchStartingToEndingState);
	}

	/// <summary>
	/// Gates input by group: ids up to 9 are ignored once the first group is solved, and higher ids
	/// are ignored until the first group is solved and again once the second is. E.g. with 7 to 9
	/// solved and 10 to 12 not, choosing 11 proceeds and choosing 8 is ignored.
	/// </summary>
	public override void onChooseMechanism(int id)
	{
		var flag = CheckPreMechanism();
		if (id <= 9)
		{
			if (flag)
				return;
		}
		else
		{
			if (!flag)
				return;

			if (CheckAfterMechanism())
				return;
		}

		ChooseMechanism(id);
	}

	public override void ChooseMechanismCallback(int id)
	{
		var state = _mechanismStates[id];
		state.stateCd = false;
		// Advances the mechanism cyclically, e.g. with stateCount 3, index 2 wraps to 0; clearing
		// stateCd lets the check methods count it as settled, and a stateCount of 0 would throw.
		state.stateIndex = (state.stateIndex + 1) % state.stateCount;
		
		// Only the group containing the chosen id is rechecked, so each group's clear is started
		// by one of its own members' callbacks.
		if (id <= 9)
		{
			if (CheckPreMechanism())
			{
				ClearPreMechanism();
			}
		}
		else
		{
			if (CheckAfterMechanism())
			{
				ClearAfterMechanism();
			}
		}
	}

	public override void ClearStep(int id)
	{		
		// Ignores its id; it turns off the fight flag and hides the main UI canvas and trigger
		// effects before the final cutscene chain starts.
		SecretPower.fightWithSecretPower = false;
        GameObject.Find("mainUI").GetComponent<Canvas>().enabled = false;
        GameObject.Find("mainUI/triggerBtn/triggerOutline").SetActive(false);
        GameObject.Find("mainUI/triggerBtn/Effect_button_tianchong").SetActive(false);
        CutsceneController ctrl = new CutsceneController();
		ctrl.instance("cube_02_fall");
		ctrl.PlaySectionAndGetResponse("Intro", playLittleGirlCutscene2);
	}

	/// <summary>
	/// Left empty because ClearStep drives the ending through its own cutscene chain.
	/// </summary>
	public override void ClearStepCallback(int id)
	{

	}

	private bool CheckPreMechanism()
	{
		for (int i = 7; i <= 9; ++i)
		{
			// The config holds 1-based clear positions while stateIndex is 0-based, hence the + 1;
			// e.g. a configured 2 needs stateIndex 1.
			if (_levelconfig.clearMechanismDict[i] != _mechanismStates[i].stateIndex + 1 || _mechanismStates[i].stateCd)
				return false;
		}
		return true;
	}

	private bool CheckAfterMechanism()
	{
		for (int i = 10; i <= 12; ++i)
		{
			if (_levelconfig.clearMechanismDict[i] != _mechanismStates[i].stateIndex + 1 || _mechanismStates[i].stateCd)
				return false;
		}
		return true;
	}

	private void ClearPreMechanism()
	{
		// Runs the base mechanism clear, then starts the cutscene whose chain ends by setting
		// _activate.
		base.ClearMechanism ();
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("cube_01_merge_fall");
		ctrl.PlaySectionAndGetResponse("Intro", playLittleGirlCutscene1);
	}

	private void ClearAfterMechanism()
	{
		// Nothing is chained after this cutscene; step 1 becomes active through ActivateStep once
		// _activate is also set.
		base.ClearMechanism ();
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("cube_02_merge");
		ctrl.PlaySectionAndGetResponse("Intro", null);
	}
}
