/*
 * Runs a level whose play centres on the first entry of levelSteps, with mechanisms built locally
 * instead of by the base class. Each mechanism's finish condition is built from data tables as a
 * list of accepted state combinations of other mechanisms. Entering the level starts a chain of
 * cutscenes, each started from the previous one's callback, that toggles collect items and ends by
 * setting the level active. When the step's finish condition holds, the step is logged, the UI is
 * removed and a clear cutscene plays, and its callback marks the step finished.
 */
using System.Collections.Generic;
using System.Linq;
using MsgPack;
using MsgPack.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Slate;

public class DreamLevelManager : NewLevelManager
{
    /// <summary>
    /// Passed unchanged to the constructor of every mechanism created in InitLevelMechanmisms.
    /// </summary>
    public List<int> mechs;

    protected override void InitLevelKeyPoints()
    {
        base.InitLevelKeyPoints();
    }

    protected override void InitLevelMechanmisms()
    {
        
        // Clearing first leaves the manager holding only this level's mechanisms. Each new
        // mechanism is wired to this class's overrides, so its condition setup, updates and state
        // changes all come back here.
        NewMechanismManager.instance.Clear();
        foreach(int mechId in levelMechanisms)
        {
            NewMechanism mechanism = new NewMechanism(mechId, 1, null, null, mechs);
            mechanism.setMechanismActiveCondition += new NewMechanism.SetMechanismActiveConditionHandler(SetMechanismActiveCondition);
            mechanism.setMechanismFinishCondition += new NewMechanism.SetMechanismFinishConditionHandler(SetMechanismFinishCondition);
            mechanism.updateMechanism += new NewMechanism.UpdateMechanismHandler(UpdateMechanism);
            mechanism.changeMechanismState += new NewMechanism.ChangeMechanismStateHandler(ChangeMechanismState);
            NewMechanismManager.instance.AddMechanism(mechanism);
        }
    }

    protected override void InitLevelSteps()
    {
        base.InitLevelSteps();
    }

    public override void FinishKeyPoint(int id)
    {
        base.FinishKeyPoint(id);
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

    public override void SetStepActiveCondition(int id)
    {
        base.SetStepActiveCondition(id);
    }

    public override void SetStepFinishCondition(int id)
    {
        base.SetStepFinishCondition(id);
    }

    public override void UpdateKeyPoint(int id)
    {
        base.UpdateKeyPoint(id);
    }

    /// <summary>
    /// When an active step's finish condition holds, its id is appended to _logClearSteps and the
    /// whole list is sent joined by commas: steps 3 then 7 give "3,7".
    /// </summary>
    public override void UpdateStep(int id)
    {
        NewStep step = NewStepManager.instance.GetStep(id);
        switch (step.stepState)
        {
            case NewStep.StepState.STEP_ACTIVE:
                if (step.stepFinishCond.CheckCondition())
                {
                    _logClearSteps.Add(id);
                    _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());
                    UnisdkManager.Instance.SendPlayerCompleteStep(_logData);
                    
                    // STEP_PERFORM keeps the step out of the ACTIVE branch while the clear
                    // cutscene plays; AfterPlayClearCutscene later sets STEP_FINISH.
                    step.stepState = NewStep.StepState.STEP_PERFORM;
                    NewGameManager.DestroyUI();
                    NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
                    PlayClearCutscene();
                }
                break;
            case NewStep.StepState.STEP_FINISH:

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Success finishes this mechanism and any other mechanism whose condition holds. Failure
    /// resets every level mechanism to MECH_ACTIVE, not only this one.
    /// </summary>
    public override void ChangeMechanismState(int id)
    {
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        if (mech.mechanismFinishCond.CheckCondition())
        {
            mech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
            foreach(int mechId in levelMechanisms)
            {
                if (mechId == id) { continue; }
                NewMechanism other = NewMechanismManager.instance.GetMechanism(mechId);
                if (other.mechanismFinishCond.CheckCondition())
                {
                    other.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                }
            }
        }
        else
        {
            foreach (int mechId in levelMechanisms)
            {
                NewMechanism other = NewMechanismManager.instance.GetMechanism(mechId);
                other.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
            }
        }
    }

    public override void UpdateMechanism(int id)
    {
        base.UpdateMechanism(id);
    }

    public override void SetMechanismActiveCondition(int id)
    {
        base.SetMechanismActiveCondition(id);
    }

    /// <summary>
    /// Reads which mechanisms to watch (finishMechanismId) and the accepted state rows
    /// (finishState) from Mechanism_Data. With no watched list, the condition stays COND_NONE.
    /// </summary>
    public override void SetMechanismFinishCondition(int id)
    {
        List<int> condIndexMechanisms = GameData.Mechanism_Data.GetData(id).finishMechanismId;
        List<List<int>> finishState = GameData.Mechanism_Data.GetData(id).finishState;
        NewMechanism mechanism = NewMechanismManager.instance.GetMechanism(id);

        NewGameCondition cond = new NewGameCondition();
        cond.condState = NewGameCondition.Condition.COND_NONE;

        /* update mechanism with multiple condIndexMechanisms */
        if ((condIndexMechanisms != null))
        {
            cond.condState |= NewGameCondition.Condition.COND_INDEX_MECH;
            /*  
                example:
                    mechansim A: [mechansim B, mechansim C, mechansim D]
                    
                    [ 1, 2, 3]
                    [ 4, 5, 6]                      
                    [ 5, 5, 5]

                condIndexMechanisms[0] = {mechanismId:B, state: 1}, {mechanismId: C, state:2}, {mechanismId:D,state:3}
            */
            List<Dictionary<int, int>> condIndexMechanismsComb = new List<Dictionary<int, int>>();
            // Each row is paired with the watched ids by position, so every row needs at least as
            // many entries as there are ids. A repeated id would make Add throw.
            for (int i = 0; i < finishState.Count; i++)
            {
                List<int> combState = finishState[i];
                Dictionary<int, int> one_comb = new Dictionary<int, int>();
                for (int j = 0; j < condIndexMechanisms.Count; j++)
                {
                    one_comb.Add(condIndexMechanisms[j], combState[j]);
                }
                condIndexMechanismsComb.Add(one_comb);
            }
            cond.condIndexMechanisms = condIndexMechanismsComb;
        }
        mechanism.mechanismFinishCond = cond;
    }

    /// <summary>
    /// Advances the level from inactive to active, and from active to finish.
    /// </summary>
    public override void UpdateLevel()
    {
        switch (levelState)
        {
            case LevelState.LEVEL_INACTIVE:
                if (levelActiveCond.CheckCondition())
                {
                    /// send unisdk event
                    UnisdkManager.Instance.SendPlayerEnterLevel(levelId);
                    /// set level active
                    SetLevelState(LevelState.LEVEL_ACTIVE);

                    // Collect items at positions 0 and 1 are shown for the start cutscenes and
                    // hidden again in PlayMiddleCutscene.
                    CollectManager.instance.SetItemActive(levelCollectItems[0], true);
                    CollectManager.instance.SetItemActive(levelCollectItems[1], true);
                    NewGameManager.InstantiateUI();
                    NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
                    PlayStartCutscene();

                }
                break;
            case LevelState.LEVEL_ACTIVE:
                if (levelFinishCond.CheckCondition())
                {
                    /// ... end subtitles UI
                    var prefLanguage = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
                    // Here the subtitles load at once and the level goes straight to LEVEL_FINISH,
                    // with no perform state between them.
                    if (prefLanguage == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || prefLanguage == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
                    {
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE);
                    }
                    else
                    {
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN);
                    }
                    SceneManager.sceneLoaded -= OnSceneLoaded;
                    //// then change status
                    SetLevelState(LevelState.LEVEL_FINISH);
                }
                break;
            case LevelState.LEVEL_FINISH:

                break;
        }
    }

    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        base.OnSceneLoaded(scene, mode);
    }

    /// <summary>
    /// Sets the first step in levelSteps to active directly, bypassing its active condition.
    /// </summary>
    public void ActivateMechanism()
    {
        NewStep step = NewStepManager.instance.GetStep(this.levelSteps[0]);
        step.stepState = NewStep.StepState.STEP_ACTIVE;
    }

    /// <summary>
    /// The environment cutscene plays from time 0 with no callback. The start cutscene's Intro
    /// section then begins the chain PlayStartCutscene2, PlayMiddleCutscene, PlayEndCutscene,
    /// AfterPlayEndCutscene, each stage starting only on the previous response.
    /// </summary>
    private void PlayStartCutscene()
    {
        CutsceneController environmentCutscene = new CutsceneController();
        environmentCutscene.instance("EnvironmentCutscene");
        environmentCutscene.Play(0f);
        CutsceneController start1Cutscene = new CutsceneController();
        start1Cutscene.instance("StartCutsceneNew1");
        start1Cutscene.PlaySectionAndGetResponse("Intro", PlayStartCutscene2);
    }

    private void PlayStartCutscene2()
    {
        CutsceneController start2Cutscene = new CutsceneController();
        start2Cutscene.instance("StartCutsceneNew2");
        start2Cutscene.PlaySectionAndGetResponse("Section", PlayMiddleCutscene);
    }
    private void PlayMiddleCutscene()
    {
        CollectManager.instance.SetItemActive(levelCollectItems[0], false);
        CollectManager.instance.SetItemActive(levelCollectItems[1], false);
        CutsceneController middleCutscene = new CutsceneController();
        middleCutscene.instance("MiddleCutscene");
        middleCutscene.PlaySectionAndGetResponse("Intro", PlayEndCutscene);
    }
    private void PlayEndCutscene()
    {
        // Shows the collect item at position 3, so levelCollectItems needs at least four entries.
        CollectManager.instance.SetItemActive(levelCollectItems[3], true);
        CutsceneController endCutscene = new CutsceneController();
        endCutscene.instance("EndCutscene");
        endCutscene.PlaySectionAndGetResponse("Intro", AfterPlayEndCutscene);
    }

    /// <summary>
    /// Plays the clear cutscene. 
    /// </summary>
    private void PlayClearCutscene()
    {
        // Shows collect item 2, then plays the clear cutscene, whose response finishes the step.
        CollectManager.instance.SetItemActive(levelCollectItems[2], true);
        CutsceneController clearCutscene = new CutsceneController();
        clearCutscene.instance("ClearCutscene");
        clearCutscene.PlaySectionAndGetResponse("Intro", AfterPlayClearCutscene);
    }

    /// <summary>
    /// Ends the start chain by playing the idle cutscene and setting the level to LEVEL_ACTIVE.
    /// </summary>
    private void AfterPlayEndCutscene()
    {
        NewGameManager.PlayCutscene("HeroineIdleCutscene","Intro");
        SetLevelState(LevelState.LEVEL_ACTIVE);
    }

    /// <summary>
    /// Completes the STEP_PERFORM begun in UpdateStep by finishing the first step in levelSteps.
    /// </summary>
    private void AfterPlayClearCutscene()
    {
        /// finish "show collected animation"
        NewStep step = NewStepManager.instance.GetStep(this.levelSteps[0]);
        step.stepState = NewStep.StepState.STEP_FINISH;
    }

}
