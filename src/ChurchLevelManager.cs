/*
 * Tracks which step ids the player has cleared and a text state for the church, and uses both to
 * decide which steps are active, which cutscene each clear plays, and when the level is won.
 * ClearStep logs the id, adds it to the cleared set, updates the church state and plays a cutscene
 * whose completion calls ClearStepCallback. That callback compares the cleared set with six
 * winning sets and, on a match, clears the level and ends it after a final cutscene. ResetLevel
 * returns both pieces of state to their starting values.
 */
using System.Collections.Generic;
using System.Linq;
using Slate;
using UnityEngine;

//01教堂


public class ChurchLevelManager : LevelManager
{
	/// <summary>
	/// Ids of cleared steps, compared as a set, so the order of clearing does not matter and a
	/// repeated id adds nothing.
	/// </summary>
	private HashSet<int> _levelState;
	/// <summary>
	/// Each winning set is 1, 2 and 3 plus one of 5 or 8 and one of 4, 6 or 7.
	/// </summary>
	private List<HashSet<int>> _clearStateList;
	/// <summary>
	/// Takes the values A-B-C, C-AB, B-AC, A-BC or ABC; ClearStep writes it and ActivateStep reads
	/// it.
	/// </summary>
	private string _churchState;

	public ChurchLevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo, Dictionary<int, List<Dictionary<string, string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo)
	{
		_levelState = new HashSet<int>();
		_clearStateList = new List<HashSet<int>>();
		var clearState1 = new HashSet<int> { 1, 2, 3, 4, 5 };
		var clearState2 = new HashSet<int> { 1, 2, 3, 5, 6 };
		var clearState3 = new HashSet<int> { 1, 2, 3, 5, 7 };
		var clearState4 = new HashSet<int> { 1, 2, 3, 4, 8 };
		var clearState5 = new HashSet<int> { 1, 2, 3, 8, 6 };
		var clearState6 = new HashSet<int> { 1, 2, 3, 8, 7 };
		_clearStateList.Add(clearState1);
		_clearStateList.Add(clearState2);
		_clearStateList.Add(clearState3);
		_clearStateList.Add(clearState4);
		_clearStateList.Add(clearState5);
		_clearStateList.Add(clearState6);
		_churchState = "A-B-C";
	}

	public override void ResetLevel()
	{
		base.ResetLevel();
		_levelState.Clear();
		_churchState = "A-B-C";
	}

	public override void MistDispearCallback()
	{
		GameManager.instance.SwitchLoadingToStartingState();
	}

	/// <summary>
	/// Needs an exact match, so an extra cleared step breaks it: {1,2,3,4,5,8} matches none of the
	/// six sets, and an empty set returns false.
	/// </summary>
	public override bool CheckLevel()
	{
		foreach (HashSet<int> clearState in _clearStateList)
		{
			if (_levelState.SetEquals(clearState))
			{
				return true;
			}
		}
		return false;
	}

	public override void ActivateStep()
	{
		// Finished steps are skipped so they stay finished; ids outside 1 to 8 keep their current
		// process.
		foreach (var stepState in _stepStates)
		{
			var state = stepState.Value;
			if (state.process == StepState.StepProcess.STEP_FINISH) continue;
			switch (stepState.Key)
			{
				case 1:
				case 2:
				case 3:
					state.process = StepState.StepProcess.STEP_ACTIVE;
					break;
				case 4:
					if (_churchState == "A-B-C")
					{
						state.process = StepState.StepProcess.STEP_ACTIVE;
					}
					else
					{
						state.process = StepState.StepProcess.STEP_INACTIVE;
					}
					break;
				// Steps 5 and 8 stay available until the state becomes A-BC or ABC, which happens
				// once 5, 8 or 7 has been cleared.
				case 5:
				case 8:
					if (_churchState == "A-B-C" || _churchState == "B-AC" || _churchState == "C-AB")
					{
						state.process = StepState.StepProcess.STEP_ACTIVE;
					}
					else
					{
						state.process = StepState.StepProcess.STEP_INACTIVE;
					}
					break;
				case 6:
					if (_churchState == "A-B-C")
					{
						state.process = StepState.StepProcess.STEP_ACTIVE;
					}
					else
					{
						state.process = StepState.StepProcess.STEP_INACTIVE;
					}

					break;
				// A-BC is only reached by clearing 5 or 8 from the starting state, so step 7 opens
				// only after that.
				case 7:
					if (_churchState == "A-BC")
					{
						state.process = StepState.StepProcess.STEP_ACTIVE;
					}
					else
					{
						state.process = StepState.StepProcess.STEP_INACTIVE;
					}
					break;
			}
		}
	}

	public override void ClearStep(int id)
	{
		_logClearSteps.Add(id);

		// The cleared ids are joined with commas, e.g. ids 1 and 3 give "1,3".
		_logData["steps"] = string.Join(",",_logClearSteps.ToArray().Select<int, string>((i) => i.ToString()).ToArray<string>());
		UnisdkManager.Instance.SendPlayerCompleteStep(_logData);

		// Recorded before the cutscene starts, so CheckLevel in the callback already counts this
		// step.
		_levelState.Add(id);
		CutsceneController ctrl = new CutsceneController();
		switch (id)
		{
			case 1:
				ctrl.instance("001Cutscene");
				ctrl.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
				break;
			case 2:
				ctrl.instance("002Cutscene");
				ctrl.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
				break;
			case 3:
				ctrl.instance("004Cutscene");
				ctrl.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
				break;
			case 4:
				_churchState = "C-AB";
				ctrl.instance("005Cutscene");
				ctrl.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
				break;
			case 5:
			case 8:
				// Worked paths: clearing 6 sets B-AC, then 5 or 8 gives ABC with its own cutscene;
				// clearing 4 sets C-AB, then 5 or 8 gives ABC; from A-B-C, 5 or 8 gives A-BC.
				if (_churchState == "B-AC")
				{
					_churchState = "ABC";
					ctrl.instance("0050062Cutscene");
				}
				else
				{
					if(_churchState=="A-B-C")
						_churchState="A-BC";
					else
						_churchState = "ABC";
					ctrl.instance("006Cutscene");
				}
				ctrl.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
				break;
			case 6:
				_churchState = "B-AC";
				ctrl.instance("0050061Cutscene");
				ctrl.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
				break;
			case 7:
				_churchState = "ABC";
				ctrl.instance("005Cutscene");
				ctrl.PlaySectionAndGetResponse("Intro", ClearStepCallback, id);
				break;
		}
	}

	/// <summary>
	/// Runs when a step's cutscene finishes; if no winning set matches, nothing happens and play
	/// continues.
	/// </summary>
	public override void ClearStepCallback(int id)
	{
		if (CheckLevel())
		{
			ClearLevel();
			CutsceneController ctrl = new CutsceneController();
			ctrl.instance("SunShineCutscene");
			ctrl.PlaySectionAndGetResponse("Intro", ClearClass);
		}
	}

	private void playEndAudio()
	{
		CutsceneController ctrl = new CutsceneController();
		ctrl.instance("EndAudioCutscene");
		ctrl.PlaySectionAndGetResponse("Intro", ClearClass);
	}

	public void ClearClass()
	{
		GameManager.instance.SwitchStartingToEndingState();
	}
}
