/*
 * Runs a level of key points, mechanisms and steps, where cutscene callbacks move the state
 * forward. Finishing a data-driven mechanism plays a cutscene, finishes that mechanism and every
 * other satisfied one, and activates key point 1. Finishing key point 1 then plays the last
 * cutscene and finishes the fourth mechanism, which has no data-driven condition. Steps unlock
 * strictly one after another.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThreeLevelManager : NewLevelManager
{
    #region function
    protected override void InitLevelKeyPoints()
    {
        base.InitLevelKeyPoints();
    }

    protected override void InitLevelMechanmisms()
    {
        NewMechanismManager.instance.Clear();
        foreach (var mechId in levelMechanisms)
        {
            // Each mechanism receives the level's own mechanism id list as its last argument.
            NewMechanism mechanism = new NewMechanism(mechId, 1, null, null, levelMechanisms);
            mechanism.setMechanismActiveCondition += SetMechanismActiveCondition;
            mechanism.setMechanismFinishCondition += SetMechanismFinishCondition;
            mechanism.updateMechanism += UpdateMechanism;
            mechanism.changeMechanismState += ChangeMechanismState;
            NewMechanismManager.instance.AddMechanism(mechanism);
        }
    }

    protected override void InitLevelSteps()
    {
        base.InitLevelSteps();
    }

    public override void ChangeMechanismState(int id)
    {
        var mech = NewMechanismManager.instance.GetMechanism(id);
        if (mech.mechanismFinishCond.CheckCondition())
        {
            // On success the light spot idle loop starts, and key point 1 is activated only after
            // the cutscene reports back.
            NewGameManager.PlayCutsceneAndGetResponse("SecondProcessCutscene", "Intro", () =>
            {
                NewGameManager.PlayCutscene("LightSpot1IdleCutscene", "Intro");
                mech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                foreach (var mechId in levelMechanisms)
                {
                    if (mechId == id)
                    {
                        continue;
                    }
                    var mech1 = NewMechanismManager.instance.GetMechanism(mechId);
                    // Checked after the cutscene, so other mechanisms finish only if their
                    // conditions still hold at that point.
                    if (mech1.mechanismFinishCond.CheckCondition())
                    {
                        mech1.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                    }
                }
                // levelKeyPoints[1] is the key point whose FinishKeyPoint branch stops the loop
                // started above.
                var keyPoint = NewKeyPointManager.instance.GetKeyPoint(levelKeyPoints[1]);
                keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
            });
        }
        else
        {
            // On failure only mechanisms in the running state go back to active; any other state
            // is kept.
            foreach (var mechId in levelMechanisms)
            {
                var mech1 = NewMechanismManager.instance.GetMechanism(mechId);
                if (mech1.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
                {
                    mech1.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                }
            }
        }
    }

    public override void FinishKeyPoint(int id)
    {
        var keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
        if (keyPoint.keyPointFinishCond.CheckCondition())
        {
            // Running holds the key point while its cutscene plays; the callbacks below set it to
            // finished.
            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
            var index = levelKeyPoints.IndexOf(id);
            // Key point 1 stops the light spot loop and pauses the tower cutscene; its cutscene
            // callback also finishes the mechanism at index 3.
            if (index == 1)
            {
                NewGameManager.StopCutscene("LightSpot1IdleCutscene");
                NewGameManager.PauseCutscene("TowerRiseDropCutscene");
                NewGameManager.PlayCutsceneAndGetResponse("ThirdProcessCutscene", "Intro", () =>
                {
                    var mechanism = NewMechanismManager.instance.GetMechanism(levelMechanisms[3]);
                    mechanism.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                    keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                });
                // The UI is torn down as soon as the cutscene starts, not when it ends.
                NewGameManager.DestroyUI();
                NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
            }
            else
            {
                // Every other key point plays the first-process cutscene and finishes in its
                // callback.
                NewGameManager.PlayCutsceneAndGetResponse("FirstProcessCutscene", "Intro", () =>
                {
                    keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                });
            }
        }
    }

    public override void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        base.OnSceneLoaded(scene, mode);
    }

    public override void ResetLevel()
    {
        base.ResetLevel();
    }

    public override void SetKeyPointActiveCondition(int id)
    {
        base.SetKeyPointActiveCondition(id);
    }

    public override void SetKeyPointFinishCondition(int id)
    {
        base.SetKeyPointFinishCondition(id);
    }

    public override void SetKeyPointObjects(int id)
    {
        base.SetKeyPointObjects(id);
    }

    public override void SetLevelActiveCondition()
    {
        base.SetLevelActiveCondition();
    }

    public override void SetLevelFinishCondition()
    {
        base.SetLevelFinishCondition();
    }

    public override void SetMechanismActiveCondition(int id)
    {
        base.SetMechanismActiveCondition(id);
    }

    public override void SetMechanismFinishCondition(int id)
    {
        var mech = NewMechanismManager.instance.GetMechanism(id);
        var cond = new NewGameCondition();
        // Mechanisms at index 0 to 2 build their condition from game data. Index 3 gets COND_NONE,
        // and its finish comes from the key point 1 callback in FinishKeyPoint. An id at any other
        // index gets a condition whose condState is left at its default.
        int index = levelMechanisms.IndexOf(id);
        switch (index)
        {
            case 0:
            case 1:
            case 2:
                var mechanismIdList = GameData.Mechanism_Data.GetData(id).finishMechanismId;
                var mechState2DList = GameData.Mechanism_Data.GetData(id).finishState;
                cond.condState = NewGameCondition.Condition.COND_NONE;
                // With no id list, the condition stays COND_NONE.
                if (mechanismIdList != null)
                {
                    cond.condState |= NewGameCondition.Condition.COND_INDEX_MECH;
                    var indexMech = new List<Dictionary<int, int>>();
                    // Each row of finishState is paired with the id list by position, giving one
                    // id-to-state dictionary per row; the ids must be distinct because
                    // Dictionary.Add throws on a repeat.
                    for (int i = 0; i < mechState2DList.Count; i++)
                    {
                        var mechState1DList = mechState2DList[i];
                        var dict = new Dictionary<int, int>();
                        for (int j = 0; j < mechanismIdList.Count; j++)
                        {
                            dict.Add(mechanismIdList[j], mechState1DList[j]);
                        }
                        indexMech.Add(dict);
                    }
                    cond.condIndexMechanisms = indexMech;
                }
                break;
            case 3:
                cond.condState = NewGameCondition.Condition.COND_NONE;
                mech.mechanismFinishCond = cond;
                break;
        }
        mech.mechanismFinishCond = cond;
    }

    public override void SetMechanismObjects(int id)
    {
        base.SetMechanismObjects(id);
    }

    public override void SetStepActiveCondition(int id)
    {
        var cond = new NewGameCondition();
        cond.condState = NewGameCondition.Condition.COND_LEVEL;
        var dict = new Dictionary<int, LevelState>();
        dict.Add(levelId, LevelState.LEVEL_ACTIVE);
        cond.condLevel = dict;

        // Every step needs the level to be active; each step after the first also needs the step
        // just before it to be finished.
        var index = levelSteps.IndexOf(id);
        if (index != 0)
        {
            cond.condState |= NewGameCondition.Condition.COND_STEP;
            var dict2 = new Dictionary<int, NewStep.StepState>();
            dict2.Add(levelSteps[index - 1], NewStep.StepState.STEP_FINISH);
            cond.condStep = dict2;
        }
        NewStepManager.instance.GetStep(id).stepActiveCond = cond;
    }

    public override void SetStepFinishCondition(int id)
    {
        base.SetStepFinishCondition(id);
    }

    public override void UpdateKeyPoint(int id)
    {
        // Only key point 0 gets the base update; key point 1 is instead activated from
        // ChangeMechanismState and finished by its cutscene callback.
        var index = levelKeyPoints.IndexOf(id);
        if (index == 0)
        {
            base.UpdateKeyPoint(id);
        }
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
    }

    public override void UpdateMechanism(int id)
    {
        base.UpdateMechanism(id);
    }

    public override void UpdateStep(int id)
    {
        base.UpdateStep(id);
    }

    public void EnableKeyPoint()
    {

    }

    public void DisableKeyPoint()
    {

    }
    #endregion
}
