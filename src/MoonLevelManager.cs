/*
 * Drives a level whose progress runs through key points, steps and mechanisms by overriding the
 * shared level manager's callbacks. Each mechanism built in InitLevelMechanmisms is wired to this
 * class's condition and state handlers. When a step finishes, UpdateStep calls
 * ChangeMechanismState for every mechanism, and each call defers the finish check to a coroutine
 * that waits until no mechanism is MECH_RUNNING. FinishKeyPoint sets all mechanisms to RUNNING
 * while a layer-complete cutscene plays, and the cutscene's callback returns them to MECH_ACTIVE,
 * so pending checks resume only after it ends. The level goes from LEVEL_ACTIVE through
 * LEVEL_PERFORM to LEVEL_FINISH, and the last change happens in the clear cutscene's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LitJson;
using Slate;
using System.Linq;
using UnityEngine.SceneManagement;

public class MoonLevelManager : NewLevelManager
{
    protected override void InitLevelKeyPoints()
    {
        base.InitLevelKeyPoints();
    }

    protected override void InitLevelMechanmisms()
    {
        NewMechanismManager.instance.Clear();
        for (int i = 0; i < levelMechanisms.Count; i++)
        {
            int mechId = levelMechanisms[i];
            // Every mechanism starts at index 1 and gets the whole levelMechanisms list as its
            // last constructor argument. The four subscriptions route its condition setup, update
            // and state-change callbacks back to this manager's overrides.
            int mechIndex = 1;
            NewMechanism newMech = new NewMechanism(mechId, mechIndex, null, null, levelMechanisms);
            newMech.setMechanismActiveCondition += SetMechanismActiveCondition;
            newMech.setMechanismFinishCondition += SetMechanismFinishCondition;
            newMech.updateMechanism += UpdateMechanism;
            newMech.changeMechanismState += ChangeMechanismState;
            NewMechanismManager.instance.AddMechanism(newMech);
        }
    }

    protected override void InitLevelSteps()
    {
        base.InitLevelSteps();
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

    public override void FinishKeyPoint(int id)
    {
        NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
        // Nothing happens until the finish condition holds. Setting the key point and every
        // mechanism to RUNNING holds progress while the cutscene plays: WaitAllMechanismComplete
        // keeps polling while any mechanism is RUNNING, and the After callbacks set them back to
        // MECH_ACTIVE and the key point to KEYPOINT_FINISH.
        if (keyPoint.keyPointFinishCond.CheckCondition())
        {
            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
            foreach (int mechId in levelMechanisms)
            {
                NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                mech.mechanismState = NewMechanism.MechanismState.MECH_RUNNING;
            }
            // The cutscene is chosen by the key point's position in levelKeyPoints, not by its id.
            // Position 0 plays the middle-layer scene and position 1 the bottom-layer scene. Any
            // other position, including -1 for an id that is not in the list, matches no case.
            switch (levelKeyPoints.IndexOf(id))
            {
                case 0:
                    PlayMiddleLayerComplete();
                    break;
                case 1:
                    PlayBottomLayerComplete();
                    break;
            }
        }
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

    public override void SetMechanismActiveCondition(int id)
    {
        base.SetMechanismActiveCondition(id);
    }

    public override void SetMechanismFinishCondition(int id)
    {
        // Both lists come from the mechanism's data row. finishState holds one row per accepted
        // combination, and each row gives a state for the mechanism at the same position in
        // finishMechanismId. Example: ids [5, 6] and rows [[1, 2], [3, 0]] give [{5:1, 6:2}, {5:3,
        // 6:0}].
        List<int> finishId = GameData.Mechanism_Data.GetData(id).finishMechanismId;
        List<List<int>> finishState = GameData.Mechanism_Data.GetData(id).finishState;
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);

        NewGameCondition finishCondition = new NewGameCondition();
        finishCondition.condState = NewGameCondition.Condition.COND_NONE;

        // With no finishMechanismId, the index clause is left out and only the step clause below
        // applies. When the ids are present, finishState must be non-null, every row needs at
        // least finishId.Count entries, and a repeated id makes Dictionary.Add throw.
        if (finishId != null)
        {
            finishCondition.condState |= NewGameCondition.Condition.COND_INDEX_MECH;

            List<Dictionary<int, int>> indexMechCondition = new List<Dictionary<int, int>>();

            for (int i = 0; i < finishState.Count; i++)
            {
                List<int> states = finishState[i];
                Dictionary<int, int> temp = new Dictionary<int, int>();
                for (int j = 0; j < finishId.Count; j++)
                {
                    temp.Add(finishId[j], states[j]);
                }
                indexMechCondition.Add(temp);
            }

            finishCondition.condIndexMechanisms = indexMechCondition;
        }

        // The flags are combined with |=, so the step clause is added on top of COND_INDEX_MECH
        // when that flag was set. The clause requires levelSteps[0] to be STEP_FINISH, so
        // levelSteps must not be empty.
        finishCondition.condState |= NewGameCondition.Condition.COND_STEP;

        Dictionary<int, NewStep.StepState> condStep = new Dictionary<int, NewStep.StepState>();
        condStep.Add(levelSteps[0], NewStep.StepState.STEP_FINISH);
        finishCondition.condStep = condStep;

        mech.mechanismFinishCond = finishCondition;
    }

    public override void ChangeMechanismState(int id)
    {
        // The finish check runs in a coroutine on this component rather than here, so that it can
        // wait out any RUNNING mechanisms. UpdateStep calls this once per mechanism, which starts
        // one coroutine for each.
        StartCoroutine(WaitAllMechanismComplete(id));
    }
    public override void UpdateKeyPoint(int id)
    {
        NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
        // Only the active condition is tracked here. The key point goes ACTIVE while the condition
        // holds and back to INACTIVE when it stops holding. RUNNING and FINISH are set by
        // FinishKeyPoint and the cutscene callbacks.
        switch (keyPoint.keyPointState)
        {
            case NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE:
                if (keyPoint.keyPointActiveCond.CheckCondition())
                {
                    keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                }
                break;
            case NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE:
                if (!keyPoint.keyPointActiveCond.CheckCondition())
                {
                    keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE;
                }
                break;
        }
    }

    public override void UpdateStep(int id)
    {
        NewStep step = NewStepManager.instance.GetStep(id);
        switch (step.stepState)
        {
            case NewStep.StepState.STEP_INACTIVE:
                if (step.stepActiveCond.CheckCondition())
                {
                    step.stepState = NewStep.StepState.STEP_ACTIVE;
                }
                break;
            case NewStep.StepState.STEP_ACTIVE:
                // On finishing, the id is added to the cleared-step log and the whole log is sent
                // as a comma-joined string. Example: clearing step 3 and then step 7 sends "3,7".
                if (step.stepFinishCond.CheckCondition())
                {
                    _logClearSteps.Add(id);
                    _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());

                    UnisdkManager.Instance.SendPlayerCompleteStep(_logData);
                    // The step is set to STEP_FINISH before the mechanisms are told to re-check,
                    // and each coroutine yields at least once before checking. So when this is
                    // levelSteps[0], the step clause in every mechanism's finish condition can
                    // pass.
                    step.stepState = NewStep.StepState.STEP_FINISH;
                    foreach (int mechId in levelMechanisms)
                    {
                        ChangeMechanismState(mechId);
                    }
                }
                break;
            case NewStep.StepState.STEP_FINISH:
                break;
        }
    }

    public override void UpdateLevel()
    {
        switch (levelState)
        {
            // Entering the level reports it, shows the game UI and the collect button, and
            // activates every collect item listed for the level.
            case LevelState.LEVEL_INACTIVE:
                if (levelActiveCond.CheckCondition())
                {
                    UnisdkManager.Instance.SendPlayerEnterLevel(levelId);
                    SetLevelState(LevelState.LEVEL_ACTIVE);
                    NewGameManager.InstantiateUI();
                    NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON, null);
                    foreach (int collectId in levelCollectItems)
                    {
                        CollectManager.instance.SetItemActive(collectId, true);
                    }
                }
                break;
            case LevelState.LEVEL_ACTIVE:
                // Finishing moves the level to LEVEL_PERFORM, not LEVEL_FINISH. No case handles
                // LEVEL_PERFORM, so the level does nothing while the clear cutscene plays, until
                // AfterPlayClearCutscene sets LEVEL_FINISH.
                if (levelFinishCond.CheckCondition())
                {
                    SetLevelState(LevelState.LEVEL_PERFORM);
                    NewGameManager.DestroyUI();
                    NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
                    PlayClearCutscene();
                }
                break;
            case LevelState.LEVEL_FINISH:
                break;
        }
    }

    public override void UpdateMechanism(int id)
    {
        base.UpdateMechanism(id);
    }

    public override void ResetLevel()
    {
        base.ResetLevel();
    }

    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        base.OnSceneLoaded(scene, mode);
    }

    /// <summary>
    /// Plays the start cutscene's Intro section and, when it responds, hands over to
    /// PlayButterFlyCutscene.
    /// </summary>
    private void PlayStartCutscene()
    {
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("StartCutscene");
        cutsceneController.PlaySectionAndGetResponse("Intro", PlayButterFlyCutscene);
    }


    private void PlayButterFlyCutscene()
    {
        Debug.Log("PlayButterFlyCutscene");
        // Starts two controllers one after the other without waiting: the start cutscene's Section
        // and the butterfly cutscene's Intro.
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("StartCutscene");
        cutsceneController.PlayOnlyOneSection("Section");

        CutsceneController cutsceneController2 = new CutsceneController();
        cutsceneController2.instance("ButterFlyCutscene");
        cutsceneController2.PlayOnlyOneSection("Intro");
    }

    private void PlayMiddleLayerComplete()
    {
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("MiddleLayerComplete");
        cutsceneController.PlaySectionAndGetResponse("Intro", AfterPlayMiddleLayerComplete);
    }

    private void AfterPlayMiddleLayerComplete()
    {
        // Releases the lock set in FinishKeyPoint: mechanisms go back to MECH_ACTIVE, which lets
        // any waiting WaitAllMechanismComplete coroutines go on, and the first key point becomes
        // KEYPOINT_FINISH.
        foreach (int mechId in levelMechanisms)
        {
            NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
            mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
        }
        NewKeyPoint kp = NewKeyPointManager.instance.GetKeyPoint(levelKeyPoints[0]);
        kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
    }

    private void PlayBottomLayerComplete()
    {
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("BottomLayerComplete");
        cutsceneController.PlaySectionAndGetResponse("Intro", AfterPlayBottomLayerComplete);
    }

    private void AfterPlayBottomLayerComplete()
    {
        // Does the same release as the middle-layer callback, but marks the second key point
        // finished.
        foreach (int mechId in levelMechanisms)
        {
            NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
            mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
        }
        NewKeyPoint kp = NewKeyPointManager.instance.GetKeyPoint(levelKeyPoints[1]);
        kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
    }

    private void PlayClearCutscene()
    {
        // Stops the puzzled cutscene before the clear cutscene starts; the end of the level is
        // handled in the callback.
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("HeroinePuzzledCutscene");
        cutsceneController.Stop();

        CutsceneController cutsceneController2 = new CutsceneController();
        cutsceneController2.instance("ClearCutscene");
        cutsceneController2.PlaySectionAndGetResponse("Intro", AfterPlayClearCutscene);
    }

    private void AfterPlayClearCutscene()
    {
        // Loads the saved language, passing in the system language name. Both Chinese variants get
        // the Chinese end subtitles and every other language gets the foreign ones.
        var lang = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        if (lang == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || lang == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
        {
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE, null);
        }
        else
        {
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN, null);
        }
        // Stops listening for scene loads before marking the level LEVEL_FINISH.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SetLevelState(LevelState.LEVEL_FINISH);
    }

    private IEnumerator WaitAllMechanismComplete(int id)
    {
        // Polls at the end of each frame until no mechanism in levelMechanisms is MECH_RUNNING.
        // The loop always yields at least once, so the check below never runs in the frame the
        // coroutine started.
        bool wait = true;
        while (wait)
        {
            wait = false;
            foreach (int mechId in levelMechanisms)
            {
                NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                if (mech.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
                {
                    wait = true;
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        // If the mechanism that triggered the check now meets its finish condition, it becomes
        // MECH_FINISH, and so does every other mechanism whose condition also holds. Otherwise the
        // attempt is rejected and any mechanism left in MECH_CHOOSED returns to MECH_ACTIVE.
        NewMechanism keyMech = NewMechanismManager.instance.GetMechanism(id);
        if (keyMech.mechanismFinishCond.CheckCondition())
        {
            keyMech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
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
        else
        {
            foreach (int mechId in levelMechanisms)
            {
                NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                if (mech.mechanismState == NewMechanism.MechanismState.MECH_CHOOSED)
                {
                    mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                }
            }
        }
    }
}
