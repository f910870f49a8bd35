/*
 * Runs a level of three ordered steps whose transitions are carried by chains of cutscenes. When
 * the level's active condition first holds, the level is held in LEVEL_PERFORM while the intro
 * plays, and the intro's callback chain then sets LEVEL_ACTIVE. Every step's active condition
 * requires LEVEL_ACTIVE, so no step can start before that. When a step's finish condition holds,
 * the step is logged, parked in STEP_PERFORM and its cutscene chain starts; only the last callback
 * of that chain sets STEP_FINISH. The third step also waits for the first two to be finished.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HillLevelManager : NewLevelManager{

    //Level Init Function


    protected override void InitLevelKeyPoints()
    {
        base.InitLevelKeyPoints();
    }


    /// <summary>
    /// Replaces the base setup. The mechanism manager is emptied first, so only this level's
    /// mechanisms are registered. One mechanism is then built per id in levelMechanisms, and this
    /// class's four hooks are attached to it, so that mechanism's condition setup, updates and
    /// state changes come back to the overrides below.
    /// </summary>
    protected override void InitLevelMechanmisms()
    {
        NewMechanismManager.instance.Clear();
        foreach (int mechId in levelMechanisms)
        {
            NewMechanism mech = new NewMechanism(mechId, 1, null, null, levelMechanisms);
            mech.setMechanismActiveCondition += SetMechanismActiveCondition;
            mech.setMechanismFinishCondition += SetMechanismFinishCondition;
            mech.updateMechanism += UpdateMechanism;
            mech.changeMechanismState += ChangeMechanismState;
            NewMechanismManager.instance.AddMechanism(mech);
        }
    }

    protected override void InitLevelSteps()
    {
        base.InitLevelSteps();
    }

    //Mono Function
    
    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        base.OnSceneLoaded(scene, mode);
    }

    //Logical Function

    public override void UpdateStep(int id)
    {
        NewStep step = NewStepManager.instance.GetStep(id);
        switch (step.stepState)
        {
            // An inactive step becomes active as soon as its active condition holds. For this
            // level that means the level is LEVEL_ACTIVE, and for the third step also that the
            // first two steps are finished.
            case NewStep.StepState.STEP_INACTIVE:
                {
                    if (step.stepActiveCond.CheckCondition())
                    {
                        step.stepState = NewStep.StepState.STEP_ACTIVE;
                    }
                    break;
                }
            case NewStep.StepState.STEP_ACTIVE:
                {
                    if (step.stepFinishCond.CheckCondition())
                    {
                        // Cleared step ids are appended in completion order, and the whole list is
                        // re-sent each time as one comma-joined string. For example, with ids 11
                        // and then 12 cleared, _logData["steps"] becomes "11,12".
                        _logClearSteps.Add(id);
                        _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());
                        UnisdkManager.Instance.SendPlayerCompleteStep(_logData);
                        // STEP_PERFORM has no case in this switch, so the step is left alone while
                        // its cutscene chain runs until a callback sets STEP_FINISH. If the step
                        // stayed active, the next update would see the finish condition again and
                        // log the step and restart the chain a second time.
                        step.stepState = NewStep.StepState.STEP_PERFORM;
                        // The branch is chosen by the step's position in levelSteps, not by its
                        // id, so the order of levelSteps decides which chain each step gets. An id
                        // that is not in the list gives -1 and matches no case.
                        switch (levelSteps.IndexOf(id))
                        {
                            case 0:
                                {
                                    PlayFirstMahjongCutscene();
                                    break;
                                }
                            case 1:
                                {
                                    PlaySecondMahjongActivateCutscene();
                                    break;
                                }
                            case 2:
                                {
                                    // The level UI and collect button are removed before the last
                                    // step's chain starts.
                                    NewGameManager.DestroyUI();
                                    NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
                                    PlaySecondMahjongConnectCutscene();
                                    break;
                                }
                        }
                    }
                    break;
                }
            case NewStep.StepState.STEP_FINISH:
                {
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    public override void SetStepActiveCondition(int id)
    {
        // The condition is built fresh on each call and replaces whatever the step held before.
        // Every step requires this level to be LEVEL_ACTIVE.
        NewGameCondition activeCond = new NewGameCondition();
        activeCond.condState = NewGameCondition.Condition.COND_LEVEL;
        Dictionary<int, NewLevelManager.LevelState> condLevel = new Dictionary<int, NewLevelManager.LevelState>();
        condLevel.Add(levelId, NewLevelManager.LevelState.LEVEL_ACTIVE);
        activeCond.condLevel = condLevel;

        int index = levelSteps.IndexOf(id);
        // Only the third entry of levelSteps gets COND_STEP OR-ed into condState, so its condition
        // carries both the level requirement and the two step requirements. STEP_FINISH is set
        // only by cutscene callbacks, so this step waits until both the Route1 chain and the
        // SecondMahjongActivate cutscene have reported back. The first two steps can finish in
        // either order.
        if (index == 2)
        {
            activeCond.condState |= NewGameCondition.Condition.COND_STEP;
            Dictionary<int, NewStep.StepState> condStep = new Dictionary<int, NewStep.StepState>();
            condStep.Add(levelSteps[0], NewStep.StepState.STEP_FINISH);
            condStep.Add(levelSteps[1], NewStep.StepState.STEP_FINISH);
            activeCond.condStep = condStep;
        }
        NewStepManager.instance.GetStep(id).stepActiveCond = activeCond;
    }

    public override void SetStepFinishCondition(int id)
    {
        base.SetStepFinishCondition(id);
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
        // LEVEL_PERFORM has no case here, so the level sits in it untouched for the whole intro.
        switch (levelState)
        {
            case NewLevelManager.LevelState.LEVEL_INACTIVE:
                {
                    if (levelActiveCond.CheckCondition())
                    {
                        UnisdkManager.Instance.SendPlayerEnterLevel(levelId);
                        // The level goes to LEVEL_PERFORM, not LEVEL_ACTIVE. This makes the finish
                        // check below, and every step's active condition, wait until
                        // PlayHeroinePuzzledCutscene switches the level to LEVEL_ACTIVE.
                        SetLevelState(NewLevelManager.LevelState.LEVEL_PERFORM);
                        //ex ui should appear before cutscene
                        //might be called in the world ui later on, but level manager is better to process ui event
                        NewGameManager.InstantiateUI();
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON, null);
                        foreach (int itemId in levelCollectItems)
                        {
                            CollectManager.instance.SetItemActive(itemId , true); 
                        }
                        PlayIntroCutscene();
                    }
                    break;
                }
            case NewLevelManager.LevelState.LEVEL_ACTIVE:
                {
                    if (levelFinishCond.CheckCondition())
                    {
                        // The saved UI language, loaded with the system language name as its
                        // argument, picks the end subtitle panel. Either Chinese value gives the
                        // Chinese panel, and any other value gives the foreign one.
                        var savedLanguage = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
                        if (savedLanguage == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || savedLanguage == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
                        {
                            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE, null);
                        }
                        else
                        {
                            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN, null);
                        }
                        // The scene-loaded handler is detached before the level is marked
                        // finished. From then on, LEVEL_FINISH makes later updates do nothing.
                        SceneManager.sceneLoaded -= OnSceneLoaded;
                        SetLevelState(NewLevelManager.LevelState.LEVEL_FINISH);
                    }
                    break;
                }
            case NewLevelManager.LevelState.LEVEL_FINISH:
                {
                    break;
                }

        }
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
        // When the calling mechanism's finish condition holds, it is finished first. Every other
        // mechanism in the level is then checked again, since that change of state can be what
        // their finish conditions depend on. The caller is skipped because it was just handled.
        NewMechanism currentMechanism = NewMechanismManager.instance.GetMechanism(id);
        if (currentMechanism.mechanismFinishCond.CheckCondition())
        {
            //Activate when Condition is met
            currentMechanism.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
            foreach (int mechId in levelMechanisms)
            {
                if (mechId == id)
                {
                    continue;
                }
                NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                if (mech.mechanismFinishCond.CheckCondition())
                {
                    mech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                }
            }
        }

        // This pass runs whether or not anything finished. Each mechanism still in MECH_RUNNING is
        // put back to MECH_ACTIVE, while finished ones keep MECH_FINISH.
        foreach (int mechId in levelMechanisms)
        {
            NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
            if (mech.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
            {
                mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
            }
        }
    }

    public override void SetMechanismActiveCondition(int id)
    {
        base.SetMechanismActiveCondition(id);
    }

    public override void SetMechanismFinishCondition(int id)
    {

        List<int> mechFinishCond = GameData.Mechanism_Data.GetData(id).finishMechanismId;
        List<List<int>> mechFinishState = GameData.Mechanism_Data.GetData(id).finishState;
        NewMechanism mechanism = NewMechanismManager.instance.GetMechanism(id);
        NewGameCondition finishCond = new NewGameCondition();
        // With a null finishMechanismId, the condition stays COND_NONE and no index dictionaries
        // are built.
        finishCond.condState = NewGameCondition.Condition.COND_NONE;
        if (mechFinishCond != null)
        {
            finishCond.condState |= NewGameCondition.Condition.COND_INDEX_MECH;
            List<Dictionary<int, int>> mechIndexCond = new List<Dictionary<int, int>>();
            // Each row of finishState becomes one dictionary that maps the j-th listed mechanism
            // id to the row's j-th value. For example, ids [7, 8] with rows [[1, 0], [2, 2]] give
            // [{7:1, 8:0}, {7:2, 8:2}]. A row shorter than the id list throws, a repeated id
            // throws on Add, and extra values at the end of a row are ignored.
            for (int i = 0; i < mechFinishState.Count; ++i)
            {
                List<int> state = mechFinishState[i];
                Dictionary<int, int> condMech = new Dictionary<int, int>();
                for (int j = 0; j < mechFinishCond.Count; ++j)
                {
                    condMech.Add(mechFinishCond[j], state[j]);
                }
                mechIndexCond.Add(condMech);
            }
            finishCond.condIndexMechanisms = mechIndexCond;
        }
        mechanism.mechanismFinishCond = finishCond;
    }

    //-----------------------------------------------
    // cutscenes
    private void PlayIntroCutscene()
    {
        // The intro's response chains into PlayHeroinePuzzledCutscene, which is the only place
        // here that moves the level from LEVEL_PERFORM to LEVEL_ACTIVE.
        NewGameManager.PlayCutsceneAndGetResponse("10005_Cutscene", "Intro", PlayHeroinePuzzledCutscene);
    }

    private void PlayHeroinePuzzledCutscene()
    {
        // This cutscene is started without a callback and keeps running until
        // PlayFirstMahjongCutscene stops it.
        NewGameManager.PlayCutscene("HeroinePuzzledCutscene", "Intro");
        // The level becomes active as soon as this cutscene starts, without waiting for it to end.
        SetLevelState(NewLevelManager.LevelState.LEVEL_ACTIVE);
    }

    private void PlayFirstMahjongCutscene()
    {
        // The cutscene started when the level went active is stopped before the first step's own
        // cutscene begins.
        NewGameManager.StopCutscene("HeroinePuzzledCutscene");
        NewGameManager.PlayCutsceneAndGetResponse("FirstMahjongCutscene", "Intro", PlayRoute1Cutscene);
    }

    private void PlayRoute1Cutscene()
    {
        // The Route1 entry of 10005_Cutscene closes the first step's chain; its response finishes
        // that step.
        NewGameManager.PlayCutsceneAndGetResponse("10005_Cutscene", "Route1", AfterPlayRoute1Cutscene);
    }

    private void AfterPlayRoute1Cutscene()
    {
        // HeroinePuzzledCutscene2 starts without a callback and runs until PlayRoute2Cutscene
        // stops it. Only after it starts is the first step marked finished.
        NewGameManager.PlayCutscene("HeroinePuzzledCutscene2", "Intro");
        NewStep step = NewStepManager.instance.GetStep(levelSteps[0]);
        step.stepState = NewStep.StepState.STEP_FINISH;
    }

    private void PlaySecondMahjongActivateCutscene()
    {
        NewGameManager.PlayCutsceneAndGetResponse("SecondMahjongActivate", "Intro", AfterPlaySecondMahjongActivateCutscene);
    }

    private void AfterPlaySecondMahjongActivateCutscene()
    {
        // Finishing the second step, together with the first, is what lets the third step's active
        // condition hold.
        NewStep step = NewStepManager.instance.GetStep(levelSteps[1]);
        step.stepState = NewStep.StepState.STEP_FINISH;
    }

    private void PlaySecondMahjongConnectCutscene()
    {
        NewGameManager.PlayCutsceneAndGetResponse("SecondMahjongConnect", "Intro", PlayRoute2Cutscene);
    }

    private void PlayRoute2Cutscene()
    {
        // The cutscene left running at the end of the first step's chain is stopped here, as the
        // final chain begins.
        NewGameManager.StopCutscene("HeroinePuzzledCutscene2");
        NewGameManager.PlayCutsceneAndGetResponse("10005_Cutscene", "Route2", PlayClearCutscene);
    }

    private void PlayClearCutscene()
    {
        NewGameManager.PlayCutsceneAndGetResponse("ClearCutscene", "Intro", AfterPlayClearCutscene);
    }

    private void AfterPlayClearCutscene()
    {
        // This ends the third step's chain. The level itself finishes only through levelFinishCond
        // in UpdateLevel.
        NewStep step = NewStepManager.instance.GetStep(levelSteps[2]);
        step.stepState = NewStep.StepState.STEP_FINISH;
    }
}
