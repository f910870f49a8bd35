/*
 * Drives one level of a Unity scene: on Awake it reads the level's step, key point and mechanism
 * ids from level data, builds one runtime object per id through singleton managers, and hooks each
 * object's callbacks back to this class's virtual methods so a subclass can change how conditions
 * are built and checked. Progress runs through NewGameCondition objects: steps require the level
 * to be LEVEL_ACTIVE, key points and mechanisms require their step to be STEP_ACTIVE, and the
 * level finishes once every step is STEP_FINISH. Ids of cleared steps build up in a JSON log that
 * is sent each time a step finishes. Awake must run before UpdateLevel, because it creates the
 * conditions and lists that UpdateLevel reads.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene component; its lists and conditions are public, so they show in the inspector but are
/// overwritten in Awake.
/// </summary>
[Serializable]
public class NewLevelManager : MonoBehaviour
{
    public int levelId;
    /// <summary>
    /// Each Update method advances one state per call, INACTIVE to ACTIVE on one call and ACTIVE to
    /// FINISH on a later one; LEVEL_PERFORM is not set anywhere in this class.
    /// </summary>
    public enum LevelState
    {
        LEVEL_INACTIVE,
        LEVEL_ACTIVE,
        LEVEL_PERFORM,
        LEVEL_FINISH
    }
    public LevelState levelState;
    /// <summary>
    /// Replaced in Awake when level data exists for levelId, otherwise the inspector value is kept;
    /// InitLevelSteps and SetLevelFinishCondition loop over it without a null check, so it must be
    /// non-null.
    /// </summary>
    public List<int> levelSteps;
    public List<int> levelKeyPoints;
    public List<int> levelMechanisms;
    /// <summary>
    /// Filled in Awake from CollectManager and switched on only when the level turns active.
    /// </summary>
    public List<int> levelCollectItems;

    public NewGameCondition levelActiveCond;
    public NewGameCondition levelFinishCond;

    /// <summary>
    /// Parent of the generated key point marker objects, and also handed to CollectManager when
    /// collect items are placed.
    /// </summary>
    public GameObject levelKeyPointRoot;

    /// <summary>
    /// Holds "levelId" and "steps", a comma-joined list of cleared step ids, and is sent whole on
    /// each step completion.
    /// </summary>
    protected JsonData _logData;
    /// <summary>
    /// Cleared step ids in the order they finished; this is the source of the "steps" string.
    /// </summary>
    protected List<int> _logClearSteps;
    public JsonData logData { get { return _logData; } }

    void Awake()
    {
        // With no data for levelId, the inspector lists are kept; key points and mechanisms are
        // then built only if those lists are non-null.
        if(GameData.Level_Data.GetData(levelId) != null)
        {
            levelSteps = GameData.Level_Data.GetData(levelId).steps;
            levelKeyPoints = GameData.Level_Data.GetData(levelId).keyPoints;
            levelMechanisms = GameData.Level_Data.GetData(levelId).mechanisms;
        }

        // Each Init call clears its manager first, so objects left over from an earlier level are
        // dropped before the new ones are added.
        InitLevelSteps();
        if (levelKeyPoints != null)
            InitLevelKeyPoints();
        if (levelMechanisms != null)
            InitLevelMechanmisms();
        // The finish condition loops over levelSteps, so it is built after the lists are final.
        SetLevelActiveCondition();
        SetLevelFinishCondition();
        NewGameManager.instance.SetLevelManager(this);

        // The handler stays on this static event until the level finishes or ResetLevel removes
        // it.
        SceneManager.sceneLoaded += OnSceneLoaded;
        // Track index is the current scene number minus one, e.g. scene 3 plays track 2.
        MusicManager.instance.Play(NewGameManager.instance.curScene - 1);

        levelCollectItems = CollectManager.instance.AddItemIntoScene(levelId, levelKeyPointRoot);

        // A fresh log on each Awake, so cleared steps never carry over from another level.
        _logData = new JsonData();
        _logClearSteps = new List<int>();
        _logData["levelId"] = levelId;
        _logData["steps"] = string.Empty;
    }

    protected virtual void InitLevelSteps()
    {
        NewStepManager.instance.Clear();
        foreach (int stepId in levelSteps)
        {
            // Handlers are attached after construction, so the constructor itself cannot call back
            // into this manager.
            NewStep step = new NewStep(stepId);
            step.setStepActiveCondition += SetStepActiveCondition;
            step.setStepFinishCondition += SetStepFinishCondition;
            step.updateStep += UpdateStep;
            NewStepManager.instance.AddStep(step);
        }
    }

    protected virtual void InitLevelKeyPoints()
    {
        NewKeyPointManager.instance.Clear();
        foreach (int keyPointId in levelKeyPoints)
        {
            NewKeyPoint keyPoint = new NewKeyPoint(keyPointId);
            keyPoint.setKeyPointActiveCondition += SetKeyPointActiveCondition;
            keyPoint.setKeyPointFinishCondition += SetKeyPointFinishCondition;
            keyPoint.setKeyPointObjects += SetKeyPointObjects;
            keyPoint.updateKeyPoint += UpdateKeyPoint;
            keyPoint.finishKeyPoint += FinishKeyPoint;
            NewKeyPointManager.instance.AddKeyPoint(keyPoint);
        }
    }

    protected virtual void InitLevelMechanmisms()
    {
        NewMechanismManager.instance.Clear();
        foreach (int mechanismId in levelMechanisms)
        {
            NewMechanism mechanism = new NewMechanism(mechanismId, 1, null, null, null);
            mechanism.setMechanismActiveCondition += SetMechanismActiveCondition;
            mechanism.setMechanismFinishCondition += SetMechanismFinishCondition;
            mechanism.updateMechanism += UpdateMechanism;
            mechanism.changeMechanismState += ChangeMechanismState;
            NewMechanismManager.instance.AddMechanism(mechanism);
        }
    }

    /// <summary>
    /// Enables clicks, reports levelId to SceneLoader, then picks the start subtitle UI from the
    /// saved language; the system language name is passed to the load call, and either Chinese
    /// setting gets the Chinese UI, any other value the foreign one.
    /// </summary>
    public virtual void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        ClickManager.Instance.EnableControl();
        SceneLoader.Instance.SceneLoadRequest(levelId);
        string curlanguage = SaveLoadManager.Instance.Language.Load(UnityEngine.Application.systemLanguage.ToString());
        if (curlanguage == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || curlanguage == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
        {
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_START_SUBTITLE_CHINESE,null);
        }
        else
        {
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_START_SUBTITLE_FOREIGN,null);
        }
    }

    /*Step*/
    public virtual void UpdateStep(int id)
    {
        // A step moves at most one state per call: an inactive step whose condition passes becomes
        // active but can only finish on a later call.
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
                if (step.stepFinishCond.CheckCondition())
                {
                    _logClearSteps.Add(id);
                    // Example: after steps 4 then 7 clear, _logClearSteps is [4, 7] and "steps"
                    // becomes "4,7", so each send carries every step cleared so far.
                    _logData["steps"] = string.Join(",",_logClearSteps.ToArray().Select<int, string>(i => i.ToString()).ToArray());
                    UnisdkManager.Instance.SendPlayerCompleteStep(_logData);
                    step.stepState = NewStep.StepState.STEP_FINISH;
                }
                break;
            case NewStep.StepState.STEP_FINISH:
                break;
            default:
                break;
        }
    }
    public virtual void SetStepActiveCondition(int id)
    {
        // Every step gets the same active condition, this level in LEVEL_ACTIVE, so all steps of a
        // level open together.
        NewGameCondition activeCond = new NewGameCondition();
        activeCond.condState = NewGameCondition.Condition.COND_LEVEL;
        Dictionary<int, LevelState> condLevel = new Dictionary<int, LevelState>();
        condLevel.Add(levelId, LevelState.LEVEL_ACTIVE);
        activeCond.condLevel = condLevel;
        NewStepManager.instance.GetStep(id).stepActiveCond = activeCond;
    }
    public virtual void SetStepFinishCondition(int id)
    {
        // Requirements are OR-ed onto COND_NONE, so a step with neither key points nor mechanisms
        // keeps a finish condition with no flags set.
        NewGameCondition finishCond = new NewGameCondition();
        finishCond.condState = NewGameCondition.Condition.COND_NONE;
        NewStep step = NewStepManager.instance.GetStep(id);
        if (step.stepKeyPoints != null)
        {
            finishCond.condState |= NewGameCondition.Condition.COND_ALL_KEYPOINT;
            List<DictListEntry<int, NewKeyPoint.KeyPointState>> condKeyPoints = new List<DictListEntry<int, NewKeyPoint.KeyPointState>>();
            foreach (int keyPointId in step.stepKeyPoints)
            {
                condKeyPoints.Add(new DictListEntry<int, NewKeyPoint.KeyPointState>(keyPointId,NewKeyPoint.KeyPointState.KEYPOINT_FINISH));
            }
            finishCond.condKeyPoints = condKeyPoints;
        }

        if (step.stepMechanisms != null)
        {
            finishCond.condState |= NewGameCondition.Condition.COND_STATE_MECH;
            Dictionary<int, NewMechanism.MechanismState> condStateMechanisms = new Dictionary<int, NewMechanism.MechanismState>();
            foreach (int mechanismId in step.stepMechanisms)
            {
                // Dictionary.Add throws ArgumentException if stepMechanisms lists the same id
                // twice.
                condStateMechanisms.Add(mechanismId, NewMechanism.MechanismState.MECH_FINISH);
            }
            finishCond.condStateMechanisms = condStateMechanisms;
        }

        step.stepFinishCond = finishCond;
    }


    /*KeyPoint*/
    public virtual void SetKeyPointActiveCondition(int id)
    {
        NewKeyPoint kp = NewKeyPointManager.instance.GetKeyPoint(id);
        // Reads KeyPoint_Data three times without a null check, so every key point id needs an
        // entry there.
        List<int> preId = GameData.KeyPoint_Data.GetData(id).preId;
        List<int> preMechanismId = GameData.KeyPoint_Data.GetData(id).preMechanismId;
        List<List<int>> preState = GameData.KeyPoint_Data.GetData(id).preState;

        NewGameCondition activeCond = new NewGameCondition();
        // The owning step being active is always required; earlier key points and mechanism states
        // are added on top.
        activeCond.condState = NewGameCondition.Condition.COND_STEP;
        Dictionary<int, NewStep.StepState> condStep = new Dictionary<int, NewStep.StepState>();
        condStep.Add(kp.stepId, NewStep.StepState.STEP_ACTIVE);
        activeCond.condStep = condStep;
        if (preId != null)
        {
            activeCond.condState |= NewGameCondition.Condition.COND_ALL_KEYPOINT;
            List<DictListEntry<int, NewKeyPoint.KeyPointState>> condKeyPoints = new List<DictListEntry<int, NewKeyPoint.KeyPointState>>();
            foreach (int ppreId in preId)
            {
                condKeyPoints.Add(new DictListEntry<int, NewKeyPoint.KeyPointState>(ppreId, NewKeyPoint.KeyPointState.KEYPOINT_FINISH));
            }
            activeCond.condKeyPoints = condKeyPoints;
        }
        if (preMechanismId != null)
        {
            // preMechanismId and each row of preState line up by position, one dictionary per row:
            // ids [7, 9] with rows [[0, 1], [2, 2]] give {7:0, 9:1} and {7:2, 9:2}.
            activeCond.condState |= NewGameCondition.Condition.COND_INDEX_MECH;
            List<Dictionary<int, int>> condIndexMechanisms = new List<Dictionary<int, int>>();
            // preState must be non-null whenever preMechanismId is, and each row needs at least
            // preMechanismId.Count entries, or this loop throws.
            for (int i = 0; i < preState.Count; i++)
            {
                List<int> pstate = preState[i];
                Dictionary<int, int> dict = new Dictionary<int, int>();
                for (int j = 0; j < preMechanismId.Count; j++)
                {
                    // A repeated id in preMechanismId makes Add throw.
                    dict.Add(preMechanismId[j], pstate[j]);
                }
                condIndexMechanisms.Add(dict);
            }
            activeCond.condIndexMechanisms = condIndexMechanisms;
        }
        kp.keyPointActiveCond = activeCond;
    }
    public virtual void SetKeyPointFinishCondition(int id)
    {
        NewKeyPoint kp = NewKeyPointManager.instance.GetKeyPoint(id);
        NewGameCondition finishCond = new NewGameCondition();
        // The finish condition is the key point itself being KEYPOINT_ACTIVE, so FinishKeyPoint
        // can only finish one that UpdateKeyPoint has already activated.
        finishCond.condState = NewGameCondition.Condition.COND_ALL_KEYPOINT;
        List<DictListEntry<int, NewKeyPoint.KeyPointState>> condKeyPoints = new List<DictListEntry<int, NewKeyPoint.KeyPointState>>();
        condKeyPoints.Add(new DictListEntry<int, NewKeyPoint.KeyPointState>(id, NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE));
        finishCond.condKeyPoints = condKeyPoints;
        kp.keyPointFinishCond = finishCond;
    }

    public virtual void SetKeyPointObjects(int id)
    {
        NewKeyPoint kp = NewKeyPointManager.instance.GetKeyPoint(id);

        // Three empty marker objects are placed at position_A, B and C under levelKeyPointRoot
        // with no local rotation, named by letter and id, e.g. "KeyPointObjectB12";
        // levelKeyPointRoot must be set or this throws.
        GameObject ao = new GameObject();
        ao.name = "KeyPointObjectA" + id;
        ao.transform.parent = levelKeyPointRoot.transform;
        ao.transform.localPosition = kp.position_A;
        ao.transform.localRotation = Quaternion.identity;
        kp.keyPointObjectA = ao;

        GameObject bo = new GameObject();
        bo.name = "KeyPointObjectB" + id;
        bo.transform.parent = levelKeyPointRoot.transform;
        bo.transform.localPosition = kp.position_B;
        bo.transform.localRotation = Quaternion.identity;
        kp.keyPointObjectB = bo;

        GameObject co = new GameObject();
        co.name = "KeyPointObjectC" + id;
        co.transform.parent = levelKeyPointRoot.transform;
        co.transform.localPosition = kp.position_C;
        co.transform.localRotation = Quaternion.identity;
        kp.keyPointObjectC = co;

    }

    /// <summary>
    /// Handles only the inactive-to-active move; finishing goes through FinishKeyPoint on its own
    /// callback.
    /// </summary>
    public virtual void UpdateKeyPoint(int id)
    {
        NewKeyPoint kp = NewKeyPointManager.instance.GetKeyPoint(id);
        switch (kp.keyPointState)
        {
            case NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE:
                if (kp.keyPointActiveCond.CheckCondition())
                {
                    kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                }
                break;
        }
    }

    public virtual void FinishKeyPoint(int id)
    {
        NewKeyPoint kp = NewKeyPointManager.instance.GetKeyPoint(id);
        // On a failed check the state is left unchanged, not reset.
        if (kp.keyPointFinishCond.CheckCondition())
        {
           kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
        }
    }

    /*Level*/
    public virtual void SetLevelActiveCondition()
    {
        levelActiveCond = new NewGameCondition();
        // No requirement flags are set; what CheckCondition returns for this decides when the
        // level becomes active.
        levelActiveCond.condState = NewGameCondition.Condition.COND_NONE;
    }
    public virtual void SetLevelFinishCondition()
    {
        levelFinishCond = new NewGameCondition();
        levelFinishCond.condState = NewGameCondition.Condition.COND_STEP;
        Dictionary<int, NewStep.StepState> condStep = new Dictionary<int, NewStep.StepState>();
        foreach (int stepId in levelSteps)
        {
            // A repeated id in levelSteps makes Add throw.
            condStep.Add(stepId, NewStep.StepState.STEP_FINISH);
        }
        levelFinishCond.condStep = condStep;
    }
    public virtual void UpdateLevel()
    {
        switch (levelState)
        {
            case LevelState.LEVEL_INACTIVE:
                // On activation the entry is reported, the state is set, the game UI and collect
                // button are loaded, and every collect item placed in Awake is shown.
                if (levelActiveCond.CheckCondition())
                {
                    UnisdkManager.Instance.SendPlayerEnterLevel(levelId);
                    SetLevelState(LevelState.LEVEL_ACTIVE);
                    NewGameManager.InstantiateUI();
                    NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON,null);
                    foreach (var item in levelCollectItems)
                    {
                        CollectManager.instance.SetItemActive(item,true);
                    }
                }
                break;
            case LevelState.LEVEL_ACTIVE:
                if (levelFinishCond.CheckCondition())
                {
                    SetLevelState(LevelState.LEVEL_FINISH);
                    string curlanguage = SaveLoadManager.Instance.Language.Load(UnityEngine.Application.systemLanguage.ToString());
                    if (curlanguage == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || curlanguage == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
                    {
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE, null);
                    }
                    else
                    {
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN, null);
                    }
                    // Unhooked once finished, so later scene loads no longer rerun the
                    // start-of-level handler for this object.
                    SceneManager.sceneLoaded -= OnSceneLoaded;
                }
                break;
            case LevelState.LEVEL_FINISH:
                break;
        }
    }

    /// <summary>
    /// Only removes the scene-load handler; level, step and log state are left as they are.
    /// </summary>
    public virtual void ResetLevel()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /*Mechanism*/
    public virtual void UpdateMechanism(int id)
    {
        // Like key points, only the inactive-to-active move is handled here; ChangeMechanismState
        // sets the other states.
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        switch (mech.mechanismState)
        {
            case NewMechanism.MechanismState.MECH_INACTIVE:
                if (mech.mechanismActiveCond.CheckCondition())
                {
                    mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                }
                break;
        }
    }
    /// <summary>
    /// If this mechanism's finish condition passes it is marked finished and every other mechanism
    /// of the level is checked again, since one finishing can let others finish; if it fails, the
    /// state is set to MECH_ACTIVE, which also moves an already finished mechanism back to active.
    /// </summary>
    public virtual void ChangeMechanismState(int id)
    {
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        if (mech.mechanismFinishCond.CheckCondition())
        {
            mech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
            // Only ids in levelMechanisms are checked again, and each one that passes is set to
            // MECH_FINISH in this single pass.
            foreach (int mechId in levelMechanisms)
            {
                if (mechId == id)
                    continue;
                else
                {
                    NewMechanism mech_tmp = NewMechanismManager.instance.GetMechanism(mechId);
                    if (mech_tmp.mechanismFinishCond.CheckCondition())
                    {
                        mech_tmp.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                    }
                }

            }
        }
        else
        {
            mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
        }
    }

    public virtual void SetMechanismActiveCondition(int id)
    {
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        NewGameCondition activeCond = new NewGameCondition();
        activeCond.condState = NewGameCondition.Condition.COND_STEP;
        Dictionary<int, NewStep.StepState> condStep = new Dictionary<int, NewStep.StepState>();
        // A mechanism becomes usable only while its own step is STEP_ACTIVE.
        condStep.Add(mech.stepId, NewStep.StepState.STEP_ACTIVE);
        activeCond.condStep = condStep;
        mech.mechanismActiveCond = activeCond;
        
    }
    public virtual void SetMechanismFinishCondition(int id)
    {
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        NewGameCondition finishCond = new NewGameCondition();
        // The base finish condition is flagged COND_IMPOSSIBLE; a subclass sets a different one by
        // overriding this method.
        finishCond.condState = NewGameCondition.Condition.COND_IMPOSSIBLE;
        mech.mechanismFinishCond = finishCond;
    }
    public virtual void SetMechanismObjects(int id)
    {

    }


    /// <summary>
    /// Plain assignment with no side effects; the UI, logging and event work of a state change
    /// happens in UpdateLevel.
    /// </summary>
    public void SetLevelState(LevelState state)
    {
        this.levelState = state;
    }
}
