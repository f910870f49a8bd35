/*
 * Drives a rain level built around a fixed layout of five mechanisms, chained key-point cutscenes
 * and an ambient sound that fades in and out. Mechanisms at positions 0 and 1 of levelMechanisms
 * get a COND_NONE active condition, and positions 2 to 4 activate with their own step and finish
 * when all of that step's key points are done. On each mechanism state change, until it first
 * succeeds, a check tests whether positions 2 to 4 sit at the indexes in collectIndex; a match
 * reveals an extra collect item. MECH_RUNNING works as a shared lock: UpdateKeyPoint will not
 * activate a key point while any mechanism is RUNNING, and its cutscenes keep mechanisms RUNNING
 * until they end. The level goes straight from LEVEL_ACTIVE to LEVEL_FINISH.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RainLevelManager : NewLevelManager
{
    /// <summary>
    /// Passed as the last constructor argument to every mechanism built in InitLevelMechanmisms, in
    /// place of levelMechanisms.
    /// </summary>
    public List<int> mechs;

    /// <summary>
    /// Target mechanismIndex values for the mechanisms at positions 2, 3 and 4 of levelMechanisms,
    /// in that order; it needs at least three entries.
    /// </summary>
    public List<int> collectIndex;
    /// <summary>
    /// Latch for the extra collect item. Once a state change finds all three indexes matching, it
    /// stays true and the check never runs again.
    /// </summary>
    public bool collectTrigger = false;

    /// <summary>
    /// Ambient loop that fades in when the level becomes active and fades out during the third key
    /// point's cutscenes.
    /// </summary>
    public AudioSource environmentAudio;

    protected override void InitLevelKeyPoints()
    {
        base.InitLevelKeyPoints();
    }

    protected override void InitLevelMechanmisms()
    {
        NewMechanismManager.instance.Clear();
        foreach (int mechId in levelMechanisms)
        {
            // Every mechanism starts at index 1 and has its condition and state callbacks routed
            // back to this manager.
            int mechIndex = 1;
            NewMechanism newMech = new NewMechanism(mechId, mechIndex, null, null, mechs);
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

    public override void ChangeMechanismState(int id)
    {
        // The latch is set first and cleared on the first mismatch, so it ends true only if all
        // three indexes match. Example: collectIndex [2, 0, 1] triggers only when the mechanisms
        // at positions 2, 3 and 4 have indexes 2, 0 and 1. levelMechanisms needs at least five
        // entries.
        if (!collectTrigger)
        {
            collectTrigger = true;
            for (int i = 0; i < 3; i++)
            {
                NewMechanism mech = NewMechanismManager.instance.GetMechanism(levelMechanisms[i + 2]);
                if (mech.mechanismIndex != collectIndex[i])
                {
                    collectTrigger = false;
                    break;
                }
            }
            if (collectTrigger)
            {
                Debug.Log("Collect!");
                // The callback activates levelCollectItems[3]. UpdateLevel skips the last entry of
                // that list, so with four items this is the one held back.
                NewGameManager.PlayCutsceneAndGetResponse("ColumnFlowerFlashCutscene", "Intro", () =>
                {
                    CollectManager.instance.SetItemActive(levelCollectItems[3], true);
                });
            }

        }
        // The finish check runs at once. If the changed mechanism now meets its finish condition,
        // it and every other mechanism whose condition holds become MECH_FINISH. Otherwise every
        // mechanism in MECH_RUNNING is set back to MECH_ACTIVE.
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
                if (mech.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
                {
                    mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                }
            }
        }
    }

    public override void FinishKeyPoint(int id)
    {
        NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
        // The key point stays KEYPOINT_RUNNING while its cutscenes play, and each case's last
        // callback sets KEYPOINT_FINISH. The case is chosen by the key point's position in
        // levelKeyPoints.
        if (keyPoint.keyPointFinishCond.CheckCondition())
        {
            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
            switch (levelKeyPoints.IndexOf(id))
            {
                case 0:
                    NewGameManager.PlayCutsceneAndGetResponse("ColumnCompleteCutscene", "Intro", () =>
                    {
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                    });

                    break;
                case 1:
                    // The second mechanism is set MECH_RUNNING, which makes UpdateKeyPoint hold
                    // off other key points. This case's callbacks do not reset it, but
                    // UpdateMechanism still lets a RUNNING mechanism finish, and
                    // ChangeMechanismState and UpdateKeyPoint's cutscene callbacks return RUNNING
                    // mechanisms to ACTIVE.
                    NewMechanism mech1 = NewMechanismManager.instance.GetMechanism(levelMechanisms[1]);
                    mech1.mechanismState = NewMechanism.MechanismState.MECH_RUNNING;
                    NewGameManager.PlayCutsceneAndGetResponse("PavilionRoofCompleteCutscene", "Intro", () =>
                    {
                        NewGameManager.PlayCutsceneAndGetResponse("TriangleColumnRiseCutscene", "Intro", () =>
                        {
                            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                        });
                    });
                    break;
                case 2:
                    // The third key point closes play: the UI and collect button are removed, then
                    // three cutscenes run in sequence, each started from the previous one's
                    // callback.
                    NewGameManager.DestroyUI();
                    NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
                    NewGameManager.PlayCutsceneAndGetResponse("ColumnSunDisappearCutscene", "Intro", () =>
                    {
                        
                        NewGameManager.PlayCutsceneAndGetResponse("ColumnSunappearCutscene", "Intro", () =>
                        {
                            // Starts the ambient fade-out alongside the sun-rise cutscene without
                            // waiting for it; with 0.5 the fade takes about half a second.
                            StartCoroutine(StopSECoroutine(0.5f));
                            NewGameManager.PlayCutsceneAndGetResponse("SunRiseCutscene", "Intro", () =>
                            {
                                keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                            });
                        });
                    });
                    break;
            }
        }
    }

    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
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
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        NewGameCondition activeCondition = new NewGameCondition();
        // The condition depends on the mechanism's position in levelMechanisms. Positions 0 and 1
        // get COND_NONE, and positions 2 to 4 become active when their own step (mech.stepId) is
        // STEP_ACTIVE. Any other position, including -1 for an id that is not in the list, gets a
        // new condition with no state set here.
        switch (levelMechanisms.IndexOf(id))
        {
            case 0:
            case 1:
                activeCondition.condState = NewGameCondition.Condition.COND_NONE;
                mech.mechanismFinishCond = activeCondition;
                break;

            case 2:
            case 3:
            case 4:
                activeCondition.condState = NewGameCondition.Condition.COND_STEP;
                Dictionary<int, NewStep.StepState> condStep = new Dictionary<int, NewStep.StepState>();
                condStep.Add(mech.stepId, NewStep.StepState.STEP_ACTIVE);
                activeCondition.condStep = condStep;
                break;
        }
        mech.mechanismActiveCond = activeCondition;
    }

    public override void SetMechanismFinishCondition(int id)
    {
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        NewGameCondition finishCondition = new NewGameCondition();
        // Position 0 reads its combinations from the mechanism data as rows of states, lined up by
        // position with finishMechanismId. Example: ids [5, 6] and rows [[1, 2]] give [{5:1,
        // 6:2}]. Each row needs an entry for every id, and a repeated id makes Dictionary.Add
        // throw.
        switch (levelMechanisms.IndexOf(id))
        {
            case 0:
                List<int> finishId = GameData.Mechanism_Data.GetData(id).finishMechanismId;
                List<List<int>> finishState = GameData.Mechanism_Data.GetData(id).finishState;

                finishCondition.condState = NewGameCondition.Condition.COND_NONE;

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
                break;

            case 1:
            case 2:
            case 3:
            case 4:
                // Positions 1 to 4 finish when every key point of their own step is
                // KEYPOINT_FINISH. A step with no key point list leaves the condition at
                // COND_NONE.
                NewStep step = NewStepManager.instance.GetStep(mech.stepId);

                finishCondition.condState = NewGameCondition.Condition.COND_NONE;

                if (step.stepKeyPoints != null)
                {
                    finishCondition.condState |= NewGameCondition.Condition.COND_ALL_KEYPOINT;

                    List<DictListEntry<int, NewKeyPoint.KeyPointState>> condKeyPoints = new List<DictListEntry<int, NewKeyPoint.KeyPointState>>();
                    foreach (int keyPointId in step.stepKeyPoints)
                    {
                        condKeyPoints.Add(new DictListEntry<int, NewKeyPoint.KeyPointState>(keyPointId, NewKeyPoint.KeyPointState.KEYPOINT_FINISH));
                    }
                    finishCondition.condKeyPoints = condKeyPoints;
                }
                break;
        }
        mech.mechanismFinishCond = finishCondition;
    }

    public override void SetMechanismObjects(int id)
    {
        base.SetMechanismObjects(id);
    }

    public override void SetStepActiveCondition(int id)
    {
        NewStep step = NewStepManager.instance.GetStep(id);
        NewGameCondition stepActiveCondition = new NewGameCondition();
        // Every step needs the level to be LEVEL_ACTIVE, and all but the first also need the
        // previous step in levelSteps to be STEP_FINISH. Example: with levelSteps [10, 11, 12],
        // step 12 waits for step 11. The id must be in levelSteps, because -1 would index
        // levelSteps[-2].
        stepActiveCondition.condState = NewGameCondition.Condition.COND_LEVEL;
        Dictionary<int, NewLevelManager.LevelState> condLevel = new Dictionary<int, NewLevelManager.LevelState>();
        condLevel.Add(levelId, LevelState.LEVEL_ACTIVE);
        stepActiveCondition.condLevel = condLevel;
        int id_index = levelSteps.IndexOf(id);
        if (id_index != 0)
        {
            stepActiveCondition.condState |= NewGameCondition.Condition.COND_STEP;
            Dictionary<int, NewStep.StepState> condStep = new Dictionary<int, NewStep.StepState>();
            condStep.Add(levelSteps[id_index - 1], NewStep.StepState.STEP_FINISH);
            stepActiveCondition.condStep = condStep;
        }
        step.stepActiveCond = stepActiveCondition;
    }

    public override void SetStepFinishCondition(int id)
    {
        base.SetStepFinishCondition(id);
    }

    public override void UpdateKeyPoint(int id)
    {
        NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
        // isRunning is true when any mechanism is MECH_RUNNING. It blocks activation and forces an
        // active key point back to inactive.
        bool isRunning = false;
        foreach(int mechId in levelMechanisms)
        {
            NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
            if(mech.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
            {
                isRunning = true;
                break;
            }
        }
        switch (keyPoint.keyPointState)
        {
            case NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE:
                if (!isRunning && keyPoint.keyPointActiveCond.CheckCondition())
                {
                    // The third key point animates its transitions. Its ACTIVE mechanisms are set
                    // RUNNING during the soar cutscene; afterwards every RUNNING mechanism,
                    // including any set RUNNING elsewhere, returns to ACTIVE and the key point
                    // becomes KEYPOINT_ACTIVE. Until the callback runs, the key point stays
                    // INACTIVE, but isRunning stops this branch from starting again.
                    if (levelKeyPoints.IndexOf(id) == 2)
                    {
                        foreach (int mechId in levelMechanisms)
                        {
                            NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                            if (mech.mechanismState == NewMechanism.MechanismState.MECH_ACTIVE)
                            {
                                mech.mechanismState = NewMechanism.MechanismState.MECH_RUNNING;
                            }
                        }
                        NewGameManager.PlayCutsceneAndGetResponse("TriangleColumnSoarCutscene", "Intro", () =>
                        {
                            foreach (int mechId in levelMechanisms)
                            {
                                NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                                if(mech.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
                                {
                                    mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                                }
                                
                            }
                            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                        });
                    }
                    else
                    {
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                    }
                }
                break;
            case NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE:
                if (isRunning || !keyPoint.keyPointActiveCond.CheckCondition())
                {
                    if (levelKeyPoints.IndexOf(id) == 2)
                    {
                        foreach (int mechId in levelMechanisms)
                        {
                            NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                            if (mech.mechanismState == NewMechanism.MechanismState.MECH_ACTIVE)
                            {
                                mech.mechanismState = NewMechanism.MechanismState.MECH_RUNNING;
                            }
                        }
                        // Setting KEYPOINT_RUNNING takes the key point out of both cases, so the
                        // fall cutscene starts only once. Its callback sets the mechanisms back to
                        // ACTIVE and the key point to KEYPOINT_INACTIVE.
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
                        NewGameManager.PlayCutsceneAndGetResponse("TriangleColumnFallCutscene", "Intro", () =>
                        {
                            foreach (int mechId in levelMechanisms)
                            {
                                NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                                if (mech.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
                                {
                                    mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                                }
                            }
                            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE;
                        });
                    }
                    else
                    {
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE;
                    }
                }
                break;
        }
    }

    public override void UpdateLevel()
    {
        switch (levelState)
        {
            case LevelState.LEVEL_INACTIVE:
                if (levelActiveCond.CheckCondition())
                {
                    UnisdkManager.Instance.SendPlayerEnterLevel(levelId);
                    SetLevelState(LevelState.LEVEL_ACTIVE);
                    NewGameManager.InstantiateUI();
                    NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON, null);
                    // Activates every collect item except the last, which is left for the check in
                    // ChangeMechanismState. An empty list gives Count - 1 = -1, so the loop does
                    // nothing.
                    for(int i = 0;i<(levelCollectItems.Count-1);i++)
                    {
                        CollectManager.instance.SetItemActive(levelCollectItems[i], true);
                    }
                    // Fades the ambient loop in over 0.5 seconds.
                    StartCoroutine(PlaySECoroutine(0.5f));
                }
                break;
            case LevelState.LEVEL_ACTIVE:
                if (levelFinishCond.CheckCondition())
                {
                    // The level goes straight to LEVEL_FINISH and shows the end subtitles: Chinese
                    // for either Chinese variant of the saved language, foreign ones otherwise. It
                    // then stops listening for scene loads.
                    SetLevelState(LevelState.LEVEL_FINISH);
                    var lang = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
                    if (lang == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || lang == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
                    {
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE, null);
                    }
                    else
                    {
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN, null);
                    }

                    SceneManager.sceneLoaded -= OnSceneLoaded;
                }
                break;
            case LevelState.LEVEL_FINISH:
                break;
        }
    }

    public override void UpdateMechanism(int id)
    {
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        switch (mech.mechanismState)
        {
            case NewMechanism.MechanismState.MECH_INACTIVE:
                if (mech.mechanismActiveCond.CheckCondition())
                {
                    mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                }
                break;
            case NewMechanism.MechanismState.MECH_ACTIVE:
            // ACTIVE and RUNNING are treated alike, so a mechanism held as RUNNING by a cutscene
            // can still finish once its condition holds. FINISH and any other state are left
            // unchanged.
            case NewMechanism.MechanismState.MECH_RUNNING:
                if (mech.mechanismFinishCond.CheckCondition())
                {
                    mech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                }
                break;
        }
    }

    public override void UpdateStep(int id)
    {
        base.UpdateStep(id);
    }
    IEnumerator PlaySECoroutine(float time)
    {
        environmentAudio.loop = true;
        environmentAudio.volume = 0;
        environmentAudio.Play();
        float timer = 0;
        // The timer grows by deltaTime / time each frame, so Lerp reaches 1 after about time
        // seconds. With time 0.5 the speed is 2 and the fade-in takes about half a second. If the
        // source is not playing after Play, the fade is skipped and volume is set straight to 1.
        float speed = 1 / time;
        if (environmentAudio.isPlaying)
        {
            while (environmentAudio.volume < 1)
            {
                environmentAudio.volume = Mathf.Lerp(0, 1, timer);
                timer += speed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        environmentAudio.volume = 1;
    }

    IEnumerator StopSECoroutine(float time)
    {
        float timer = 0;
        float speed = 1 / time;
        // The fade always starts from full volume, whatever the current volume, because the first
        // Lerp(1, 0, 0) gives 1. A source that is not playing is not stopped, only set to volume
        // 0.
        if (environmentAudio.isPlaying)
        {
            while (environmentAudio.volume > 0)
            {
                environmentAudio.volume = Mathf.Lerp(1, 0, timer);
                timer += speed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            environmentAudio.Stop();
        }
        environmentAudio.volume = 0;
    }

}
