/*
 * Drives one level through inactive, active and finished states and gives its mechanisms, key
 * points and steps level-specific rules, while the other hooks pass straight to NewLevelManager.
 * Each mechanism is built with handlers that point back at this class, so its state changes arrive
 * in ChangeMechanismState. There the first mechanism settles on its own data-driven condition, and
 * the rest finish together once the shared attached states match mechAttachedTargets and a
 * cutscene has played. Key points play a cutscene and finish in its callback, switching collect
 * items on and off along the way. Entering the level reports to UnisdkManager and loads the
 * collect button, and finishing it loads a subtitle UI chosen by language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Slate;

public class DanceLevelManager : NewLevelManager
{
    /// <summary>
    /// Attached objects and states are handed to every mechanism except the one at position 0, so
    /// all of those mechanisms share the same lists.
    /// </summary>
    public List<GameObject> mechAttachedObjs;
    public List<int> mechAttachedStates;
    /// <summary>
    /// ChangeMechanismState compares each entry of a mechanism's attachedStates with the entry at
    /// the same index here, so this list needs at least as many entries as the attached states.
    /// </summary>
    public List<int> mechAttachedTargets;

    protected override void InitLevelKeyPoints()
    {
        base.InitLevelKeyPoints();
    }

    protected override void InitLevelMechanmisms()
    {
        NewMechanismManager.instance.Clear();
        // Built once and shared by mechanisms 1 onward. It holds the ids at positions 4, 3, 2 and
        // 1 in reverse order, so levelMechanisms needs at least five entries or the indexer
        // throws. For ids [a,b,c,d,e] it holds [e,d,c,b].
        List<int> mechanismList = new List<int> { levelMechanisms[4], levelMechanisms[3], levelMechanisms[2], levelMechanisms[1] };
        for (int i = 0; i < levelMechanisms.Count; i++)
        {
            var mechanismId = levelMechanisms[i];
            NewMechanism newMechanism;
            // Position 0 gets no attached objects, states or linked ids, because
            // ChangeMechanismState finishes it on its own condition instead.
            if(i == 0)
            {
                newMechanism = new NewMechanism(mechanismId, 1, null, null, null);
            }
            else
            {
                newMechanism = new NewMechanism(mechanismId, 1, mechAttachedObjs, mechAttachedStates, mechanismList);
            }
            // These subscriptions send the mechanism's condition setup, updates and state changes
            // back to this class's overrides, including the level-specific
            // SetMechanismFinishCondition and ChangeMechanismState below.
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

    public override void UpdateLevel()
    {
        switch (levelState)
        {
            case LevelState.LEVEL_INACTIVE:
                // Checked only while inactive. Once the condition is met the state becomes ACTIVE,
                // so this block runs once per activation.
                if (levelActiveCond.CheckCondition())
                {
                    //玩家进入关卡级别
                    UnisdkManager.Instance.SendPlayerEnterLevel(levelId);
                    // Collect item 2 becomes available on entry, and FinishKeyPoint switches it
                    // off again after the first key point's cutscene.
                    CollectManager.instance.SetItemActive(levelCollectItems[2], true);
                    SetLevelState(LevelState.LEVEL_ACTIVE);
                    NewGameManager.InstantiateUI();
                    NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON, null);
                }
                break;

            case LevelState.LEVEL_ACTIVE:
                if (levelFinishCond.CheckCondition())
                {
                    SetLevelState(LevelState.LEVEL_FINISH);
                    // The saved language is loaded with the system language as the fallback
                    // argument. Both simplified and traditional Chinese pick the Chinese subtitle
                    // UI, and every other value picks the foreign one.
                    string language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
                    if (language == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || language == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
                    {
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE, null);
                    }
                    else
                    {
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN, null);
                    }
                    // Unsubscribing after the finish stops OnSceneLoaded from running on any later
                    // scene load.
                    SceneManager.sceneLoaded -= OnSceneLoaded;
                }
                break;
            case LevelState.LEVEL_FINISH:
                break;
        }
    }

    public override void UpdateKeyPoint(int id)
    {
        base.UpdateKeyPoint(id);
    }

    public override void UpdateMechanism(int id)
    {
        base.UpdateMechanism(id);
    }

    public override void UpdateStep(int id)
    {
        base.UpdateStep(id);
    }

    public override void ChangeMechanismState(int id)
    {
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        // The mechanism at position 0 settles on its finish condition alone. When the condition is
        // met it becomes FINISH and unlocks collect item 1, and otherwise it returns to ACTIVE.
        if(levelMechanisms.IndexOf(id) == 0)
        {
            if (mech.mechanismFinishCond.CheckCondition())
            {
                //收集状态解锁
                CollectManager.instance.SetItemActive(levelCollectItems[1], true);
                mech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
            }
            else
            {
                mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
            }
        }
        else
        {
            // Every attached state must equal the target at the same index. At the first mismatch
            // every RUNNING mechanism goes back to ACTIVE and the method stops. For example,
            // states [1,0] against targets [1,1] fail at index 1.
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
            // Once all states match, the UI and collect button are removed before the cutscene,
            // and the mechanisms are marked FINISH only in its completion callback.
            NewGameManager.DestroyUI();
            NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
            NewGameManager.PlayCutsceneAndGetResponse("CompositionlQSLCutscene", "Intro", delegate ()
            {
                foreach (var mechId in levelMechanisms)
                {
                    NewMechanism m = NewMechanismManager.instance.GetMechanism(mechId);
                    m.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                }
            });
        }
    }

    public override void FinishKeyPoint(int id)
    {
        NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
        if (keyPoint.keyPointFinishCond.CheckCondition())
        {
            // RUNNING holds the key point while its cutscene plays, and FINISH is set only in the
            // callback, so the key point does not count as finished before the cutscene ends.
            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
            // The key point's position in levelKeyPoints picks the cutscene. Only the first key
            // point's callback also enables collect item 0 and disables item 2.
            switch (levelKeyPoints.IndexOf(id))
            {
                case 0:
                    NewGameManager.PlayCutsceneAndGetResponse("CompositionlBFICutscene", "Intro", delegate ()
                    {
                        CollectManager.instance.SetItemActive(levelCollectItems[0], true);
                        CollectManager.instance.SetItemActive(levelCollectItems[2], false);
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                    });
                    break;
                case 1:
                    NewGameManager.PlayCutsceneAndGetResponse("CompositionlCSLMCutscene", "Intro", delegate ()
                    {
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                    });
                    break;
            }
        }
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
        // The finish condition comes from GameData. finishMechanismId lists mechanism ids, and
        // each row of finishState gives one state per id by position, which becomes one dictionary
        // per row. For example, ids [7,8] with rows [[1,0],[2,2]] give {7:1,8:0} and {7:2,8:2}.
        // With no id list the condition stays COND_NONE and finishState is never read.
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
                // Each row needs at least as many entries as finishMechs, and a repeated id makes
                // Dictionary.Add throw.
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

    public override void SetMechanismObjects(int id)
    {
        base.SetMechanismObjects(id);
    }

    public override void SetStepActiveCondition(int id)
    {
        NewGameCondition cond = new NewGameCondition();
        // Every step needs this level to be ACTIVE.
        cond.condState = NewGameCondition.Condition.COND_LEVEL;
        Dictionary<int, LevelState> condLevel = new Dictionary<int, LevelState>();
        condLevel.Add(levelId, LevelState.LEVEL_ACTIVE);
        cond.condLevel = condLevel;
        int index = levelSteps.IndexOf(id);
        // Every step after the first also needs the step before it in levelSteps to be finished,
        // which chains the steps in list order. With steps [10,11,12], step 12 waits for step 11.
        if (index != 0)
        {
            cond.condState |= NewGameCondition.Condition.COND_STEP;
            Dictionary<int, NewStep.StepState> condStep = new Dictionary<int, NewStep.StepState>();
            condStep.Add(levelSteps[index - 1], NewStep.StepState.STEP_FINISH);
            cond.condStep = condStep;
        }
        NewStep step = NewStepManager.instance.GetStep(id);
        step.stepActiveCond = cond;
    }

    public override void SetStepFinishCondition(int id)
    {
        base.SetStepFinishCondition(id);
    }

    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        base.OnSceneLoaded(scene, mode);
    }

    public override void ResetLevel()
    {
        base.ResetLevel();
    }
}
