/*
 * Runs a level in which each of the first two steps finishes through its own chain of cutscenes,
 * with level-specific conditions for its mechanisms and key points and the remaining hooks passed
 * to NewLevelManager. When a step's finish condition holds, UpdateStep logs the cleared step ids,
 * moves the step to STEP_PERFORM and starts that step's cutscene chain. Each cutscene's completion
 * callback starts the next one, and the last callback sets the step to STEP_FINISH. Key points and
 * the mechanism at position 2 activate only while step 0 is ACTIVE and step 1 is FINISH. The
 * mechanisms at other positions share attached objects and states and finish together once those
 * states match mechAttachedTargets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Slate;

public class DesertLevelManager : NewLevelManager
{
    /// <summary>
    /// These objects and states are shared by every mechanism except the one at position 2.
    /// mechAttachedTargets is compared index by index with a mechanism's attachedStates, so it
    /// needs at least as many entries as those states.
    /// </summary>
    public List<GameObject> mechAttachedObjs;
    public List<int> mechAttachedStates;
    public List<int> mechAttachedTargets;

    protected override void InitLevelKeyPoints()
    {
        base.InitLevelKeyPoints();
    }

    protected override void InitLevelMechanmisms()
    {
        NewMechanismManager.instance.Clear();
        for (int i = 0; i < levelMechanisms.Count; i++)
        {
            var mechanismId = levelMechanisms[i];
            NewMechanism newMechanism;
            // Position 2 gets no attached data. Every other position links to the ids at positions
            // 0 and 1, so levelMechanisms needs at least two entries.
            if(i == 2)
            {
                newMechanism = new NewMechanism(mechanismId, 1, null, null, null);
            }
            else
            {
                newMechanism = new NewMechanism(mechanismId, 1, mechAttachedObjs, mechAttachedStates,
                    new List<int> { levelMechanisms[0], levelMechanisms[1] });
            }
            newMechanism.setMechanismActiveCondition += new NewMechanism.SetMechanismActiveConditionHandler(SetMechanismActiveCondition);
            newMechanism.setMechanismFinishCondition += new NewMechanism.SetMechanismFinishConditionHandler(SetMechanismFinishCondition);
            newMechanism.updateMechanism += new NewMechanism.UpdateMechanismHandler(UpdateMechanism);
            newMechanism.changeMechanismState += new NewMechanism.ChangeMechanismStateHandler(ChangeMechanismState);
            NewMechanismManager.instance.AddMechanism(newMechanism);
        }
    }

    protected override void InitLevelSteps()
    {
        base.InitLevelSteps();
    }

    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        base.OnSceneLoaded(scene, mode);
    }

    public override void UpdateStep(int id)
    {
        NewStep step = NewStepManager.instance.GetStep(id);
        // STEP_PERFORM has no case and falls to default, so a step whose cutscenes are still
        // playing is neither checked again nor logged again.
        switch (step.stepState)
        {
            case NewStep.StepState.STEP_INACTIVE:
                if (step.stepActiveCond.CheckCondition())
                {
                    step.stepState = NewStep.StepState.STEP_ACTIVE;
                }
                break;
            case NewStep.StepState.STEP_ACTIVE:
                if (step.stepFinishCond.CheckCondition())
                {
                    // Cleared ids build up in _logClearSteps and are sent as one comma-joined
                    // string. After ids 5 and then 9 are cleared, the steps entry holds 5,9.
                    _logClearSteps.Add(id);
                    _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());
                    UnisdkManager.Instance.SendPlayerCompleteStep(_logData);
                    // STEP_PERFORM holds the step while its cutscenes play. STEP_FINISH is set
                    // only by the last callback of the chain: AfterPlayGirlWalkCutscene2 for step
                    // 0 and AfterPlayFireCutscene1 for step 1.
                    step.stepState = NewStep.StepState.STEP_PERFORM;
                    switch (levelSteps.IndexOf(id))
                    {
                        case 0:
                            // Step 0 removes the UI and collect button first. Its chain then runs
                            // PlayFireCutscene2, PlayDoorMoveCutscene2, PlayFinalCutscene and
                            // PlayGirlWalkCutscene2.
                            NewGameManager.DestroyUI();
                            NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
                            PlayFireCutscene2();
                            break;
                        case 1:
                            PlayDoorFinishCutscene();
                            break;
                    }
                }
                break;
            case NewStep.StepState.STEP_FINISH:
                break;
            default:
                break;
        }
    }

    public override void SetStepActiveCondition(int id)
    {
        base.SetStepActiveCondition(id);
    }

    public override void SetStepFinishCondition(int id)
    {
        // Only the first two steps get a finish condition here, which needs every mechanism in
        // stepMechanisms to be FINISH. Any other position, or a null list, leaves stepFinishCond
        // unchanged. A repeated mechanism id makes Add throw.
        int index = levelSteps.IndexOf(id);
        NewStep step = NewStepManager.instance.GetStep(id);
        switch (index)
        {
            case 0:
            case 1:
                if(step.stepMechanisms != null)
                {
                    NewGameCondition cond = new NewGameCondition();
                    cond.condState = NewGameCondition.Condition.COND_STATE_MECH;
                    Dictionary<int, NewMechanism.MechanismState> mechanismId_state = new Dictionary<int, NewMechanism.MechanismState>();
                    foreach (var item in step.stepMechanisms)
                    {
                        mechanismId_state.Add(item, NewMechanism.MechanismState.MECH_FINISH);
                    }
                    cond.condStateMechanisms = mechanismId_state;
                    step.stepFinishCond = cond;
                }
                break;
        }
    }

    public override void SetKeyPointActiveCondition(int id)
    {
        NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
        List<int> preKeyPoints = GameData.KeyPoint_Data.GetData(id).preId;
        List<int> preMechanisms = GameData.KeyPoint_Data.GetData(id).preMechanismId;
        List<List<int>> prestates = GameData.KeyPoint_Data.GetData(id).preState;
        // Every key point gets the same condition whatever its id: step 0 must still be ACTIVE and
        // step 1 must be FINISH. That holds only after step 1's cutscene chain ends and before
        // step 0's finish condition is met.
        NewGameCondition cond = new NewGameCondition();
        cond.condState = NewGameCondition.Condition.COND_STEP;
        Dictionary<int, NewStep.StepState> stepId_state = new Dictionary<int, NewStep.StepState>();
        stepId_state.Add(levelSteps[0], NewStep.StepState.STEP_ACTIVE);
        stepId_state.Add(levelSteps[1], NewStep.StepState.STEP_FINISH);
        cond.condStep = stepId_state;
        keyPoint.keyPointActiveCond = cond;
    }

    public override void SetKeyPointFinishCondition(int id)
    {
        base.SetKeyPointFinishCondition(id);
    }

    public override void SetKeyPointObjects(int id)
    {
        base.SetKeyPointObjects(id);
    }

    public override void UpdateKeyPoint(int id)
    {
        base.UpdateKeyPoint(id);
    }

    public override void FinishKeyPoint(int id)
    {
        base.FinishKeyPoint(id);
    }

    public override void SetLevelActiveCondition()
    {
        base.SetLevelActiveCondition();
    }

    public override void SetLevelFinishCondition()
    {
        base.SetLevelFinishCondition();
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
    }

    public override void ResetLevel()
    {
        base.ResetLevel();
    }

    public override void UpdateMechanism(int id)
    {
        base.UpdateMechanism(id);
    }

    public override void ChangeMechanismState(int id)
    {
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        int index = levelMechanisms.IndexOf(id);
        // Position 2 finishes on its own condition when that condition holds. Either way, every
        // mechanism still RUNNING, including this one if its condition failed, is reset to ACTIVE.
        if (index == 2)
        {
            if (mech.mechanismFinishCond.CheckCondition())
            {
                mech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
            }
            foreach (var mechId in levelMechanisms)
            {
                NewMechanism m = NewMechanismManager.instance.GetMechanism(mechId);
                if (m.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
                {
                    m.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                }
            }
        }
        else
        {
            // Other positions compare each shared attached state with mechAttachedTargets at the
            // same index. A mismatch resets RUNNING mechanisms to ACTIVE and returns. A full match
            // moves every RUNNING mechanism to FINISH, not just this one.
            for (int i = 0; i < mech.attachedStates.Count; i++)
            {
                if (mech.attachedStates[i] != mechAttachedTargets[i])
                {
                    foreach (var mechId in levelMechanisms)
                    {
                        NewMechanism m = NewMechanismManager.instance.GetMechanism(mechId);
                        if (m.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
                        {
                            m.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                        }
                    }
                    return;
                }
            }
            foreach (var mechId in levelMechanisms)
            {
                NewMechanism m = NewMechanismManager.instance.GetMechanism(mechId);
                if (m.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
                {
                    m.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                }
            }
        }
    }

    public override void SetMechanismActiveCondition(int id)
    {
        int index = levelMechanisms.IndexOf(id);
        // Position 2 activates under the same step rule as the key points: step 0 ACTIVE and step
        // 1 FINISH.
        if(index == 2)
        {
            NewMechanism mechanism = NewMechanismManager.instance.GetMechanism(id);
            NewGameCondition cond = new NewGameCondition();
            cond.condState = NewGameCondition.Condition.COND_STEP;
            Dictionary<int, NewStep.StepState> steps = new Dictionary<int, NewStep.StepState>();
            steps.Add(levelSteps[0], NewStep.StepState.STEP_ACTIVE);
            steps.Add(levelSteps[1], NewStep.StepState.STEP_FINISH);
            cond.condStep = steps;
            mechanism.mechanismActiveCond = cond;
        }
        else
        {
            base.SetMechanismActiveCondition(id);
        }
    }

    public override void SetMechanismFinishCondition(int id)
    {
        // Builds the condition the same way as DanceLevelManager, with one id-to-state dictionary
        // per finishState row paired by position. A null id list leaves the condition at
        // COND_NONE.
        List<int> finishMechs = GameData.Mechanism_Data.GetData(id).finishMechanismId;
        List<List<int>> finishState = GameData.Mechanism_Data.GetData(id).finishState;
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        NewGameCondition condition = new NewGameCondition();
        condition.condState = NewGameCondition.Condition.COND_NONE;
        if (finishMechs != null)
        {
            condition.condState |= NewGameCondition.Condition.COND_INDEX_MECH;
            List<Dictionary<int, int>> condIndexMechanisms = new List<Dictionary<int, int>>();
            for (int i = 0; i < finishState.Count; i++)
            {
                List<int> states = finishState[i];
                Dictionary<int, int> dic = new Dictionary<int, int>();
                for (int j = 0; j < finishMechs.Count; j++)
                {
                    dic.Add(finishMechs[j], states[j]);
                }
                condIndexMechanisms.Add(dic);
            }
            condition.condIndexMechanisms = condIndexMechanisms;
        }
        mech.mechanismFinishCond = condition;
    }

    //后续步骤
    private void PlayDoorFinishCutscene()
    {
        // Starts step 1's chain when UpdateStep calls it. The chain runs through
        // PlayDoorMoveCutscene1 to PlayGirlWalkCutscene1, which splits into two callbacks, and the
        // branch through PlayFireCutscene1 ends by finishing step 1.
        CutsceneController cutsceneCtrl3 = new CutsceneController();
        cutsceneCtrl3.instance("BreathCutscene");
        cutsceneCtrl3.Stop();

        CutsceneController cutsceneCtrl = new CutsceneController();
        cutsceneCtrl.instance("DoorFinishCutscene");
        cutsceneCtrl.PlaySectionAndGetResponse("Intro", PlayDoorMoveCutscene1);
    }

    void PlayDoorMoveCutscene1()
    {
        CutsceneController cutsceneCtrl = new CutsceneController();
        cutsceneCtrl.instance("DoorMoveCutscene1");
        cutsceneCtrl.PlaySectionAndGetResponse("Intro", PlayGirlWalkCutscene1);
    }
    void PlayGirlWalkCutscene1()
    {
        // Starts two cutscenes, each with its own callback. The walk cutscene leads to an idle
        // cutscene that has no further callback, and the other leads to PlayFireCutscene1, so only
        // the second branch goes on to finish the step.
        CutsceneController cutsceneCtrl1 = new CutsceneController();
        cutsceneCtrl1.instance("GirIdlelCutscene");
        cutsceneCtrl1.Stop();
        NewGameManager.PlayCutsceneAndGetResponse("GirlWalkCutscene1New", "Intro", PlayGirIdlelCutscene2);
        NewGameManager.PlayCutsceneAndGetResponse("TwoSecondCutscene", "Intro", PlayFireCutscene1);
    }
    void PlayGirIdlelCutscene2()
    {
        NewGameManager.PlayCutscene("GirIdlelCutscene2", "Intro");
    }

    void PlayFireCutscene1()
    {
        NewGameManager.PlayCutscene("FireAudioCutscene", "Intro");
        NewGameManager.PlayCutsceneAndGetResponse("FireCutscene1", "Intro", AfterPlayFireCutscene1);
    }

    void AfterPlayFireCutscene1()
    {
        // Last link of step 1's chain. Setting STEP_FINISH here satisfies the step-1 part of the
        // key point and position-2 mechanism activation rules.
        NewStep step = NewStepManager.instance.GetStep(levelSteps[1]);
        step.stepState = NewStep.StepState.STEP_FINISH;
    }

    void PlayFireCutscene3()
    {
        // Plays FireCutscene3 and then moves into PlayFireCutscene2, which is where step 0's chain
        // begins.
        CutsceneController cutsceneCtrl1 = new CutsceneController();
        cutsceneCtrl1.instance("FireCutscene3");
        cutsceneCtrl1.PlaySectionAndGetResponse("Intro", PlayFireCutscene2);
    }

    void PlayFireCutscene2()
    {
        // Entry of step 0's chain from UpdateStep. This method, PlayDoorMoveCutscene2,
        // PlayFinalCutscene and PlayGirlWalkCutscene2 run in that order, each started from the
        // previous one's callback.
        CutsceneController cutsceneCtrl1 = new CutsceneController();
        cutsceneCtrl1.instance("FireCutscene2");
        cutsceneCtrl1.PlaySectionAndGetResponse("Intro", PlayDoorMoveCutscene2);
    }

    void PlayDoorMoveCutscene2()
    {
        CutsceneController cutsceneCtrl = new CutsceneController();
        // One section of this controller plays with no callback, alongside DoorMoveCutscene2,
        // whose completion continues the chain.
        cutsceneCtrl.instance("FireCutscene2 (1)");
        cutsceneCtrl.PlayOnlyOneSection("Section");
        CutsceneController cutsceneCtrl1 = new CutsceneController();
        cutsceneCtrl1.instance("DoorMoveCutscene2");
        cutsceneCtrl1.PlaySectionAndGetResponse("Intro", PlayFinalCutscene);
    }
    void PlayFinalCutscene()
    {
        CutsceneController cutsceneCtrl2 = new CutsceneController();
        cutsceneCtrl2.instance("FinalCutscene");
        cutsceneCtrl2.PlaySectionAndGetResponse("Intro", PlayGirlWalkCutscene2);
    }

    void PlayGirlWalkCutscene2()
    {
        // Stops GirIdlelCutscene2, which PlayGirIdlelCutscene2 started during step 1's chain,
        // before the walk section plays.
        CutsceneController cutsceneCtrl1 = new CutsceneController();
        cutsceneCtrl1.instance("GirIdlelCutscene2");
        cutsceneCtrl1.Stop();
        CutsceneController cutsceneCtrl = new CutsceneController();
        cutsceneCtrl.instance("GirlWalkCutscene2New");
        cutsceneCtrl.PlaySectionAndGetResponse("GirlSection1", AfterPlayGirlWalkCutscene2);
    }

    void AfterPlayGirlWalkCutscene2()
    {
        // Final link of step 0's chain. Only here does step 0 move from STEP_PERFORM to
        // STEP_FINISH.
        NewStep step = NewStepManager.instance.GetStep(levelSteps[0]);
        step.stepState = NewStep.StepState.STEP_FINISH;
    }
}
