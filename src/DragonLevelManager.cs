/*
 * Runs a ball-and-hole puzzle level on top of the shared level, key point, mechanism and step
 * managers. The inner ring of balls (inside, with its parallel insideObjs) rotates by one each
 * time ChangeMechanismState runs. Key points at positions 2 to 5 of levelKeyPoints each pair one
 * inner slot with one outer hole (outside, outsideObjs) and move a ball across through a cutscene.
 * While such a cutscene plays, every level mechanism is held in MECH_RUNNING, and UpdateKeyPoint
 * reads that state to keep hole key points inactive. After a ball returns inward, a name match
 * between inner balls and inner objects can finish all hole key points and mechanisms at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MsgPack;
using MsgPack.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DragonLevelManager : NewLevelManager
{
    /// <summary>
    /// None marks an empty slot. The other names are matched through ToString against child object
    /// names in the MoveBall methods, and with "Hole" appended against insideObjs names in the
    /// completion check.
    /// </summary>
    public enum BALLTYPE
    {
        None = 0,
        Red,
        Yellow,
        Blue,
        Green
    }

    /// <summary>
    /// Ball held by each outer hole, where slot i serves the key point at levelKeyPoints position i
    /// + 2, so positions 2..5 read slots 0..3.
    /// </summary>
    public List<BALLTYPE> outside;
    /// <summary>
    /// Outer hole objects parallel to outside; each is expected to have one child per ball color,
    /// toggled by the MoveBall methods.
    /// </summary>
    public List<GameObject> outsideObjs;
    /// <summary>
    /// Ball at each inner position, rotated by ChangeMechanismState and emptied or refilled by the
    /// MoveBall methods.
    /// </summary>
    public List<BALLTYPE> inside;
    public List<GameObject> insideObjs;
    /// <summary>
    /// Scratch lists rebuilt on every ChangeMechanismState call; only the rotated result copied
    /// back into inside and insideObjs matters.
    /// </summary>
    public LinkedList<BALLTYPE> tmpInside;
    public LinkedList<GameObject> tmpInsideObjs;

    protected override void InitLevelKeyPoints()
    {
        base.InitLevelKeyPoints();
    }

    protected override void InitLevelMechanmisms()
    {
        base.InitLevelMechanmisms();
    }

    protected override void InitLevelSteps()
    {
        base.InitLevelSteps();
    }

    /// <summary>
    /// Rotates the inner ring one place, then re-evaluates finish conditions. With inside [Red,
    /// Yellow, Blue, Green], mechanismIndex 2 gives [Green, Red, Yellow, Blue] and any other
    /// mechanism gives [Yellow, Blue, Green, Red]. inside and insideObjs must be non-empty, since
    /// the rotation reads First or Last.
    /// </summary>
    public override void ChangeMechanismState(int id)
    {
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        if(mech.mechanismIndex == 2)
        {
            tmpInside = new LinkedList<BALLTYPE>(inside);
            BALLTYPE lastNode = tmpInside.Last.Value;
            tmpInside.RemoveLast();
            tmpInside.AddFirst(lastNode);
            inside = new List<BALLTYPE>(tmpInside);

            // The same rotation is applied to the objects so that inside[i] and insideObjs[i] keep
            // the pairing they had before the turn.
            tmpInsideObjs = new LinkedList<GameObject>(insideObjs);
            GameObject ob = tmpInsideObjs.Last.Value;
            tmpInsideObjs.RemoveLast();
            tmpInsideObjs.AddFirst(ob);
            insideObjs = new List<GameObject>(tmpInsideObjs);
        }
        else
        {
            tmpInside = new LinkedList<BALLTYPE>(inside);
            BALLTYPE firstNode = tmpInside.First.Value;
            tmpInside.RemoveFirst();
            tmpInside.AddLast(firstNode);
            inside = new List<BALLTYPE>(tmpInside);

            tmpInsideObjs = new LinkedList<GameObject>(insideObjs);
            GameObject ob = tmpInsideObjs.First.Value;
            tmpInsideObjs.RemoveFirst();
            tmpInsideObjs.AddLast(ob);
            insideObjs = new List<GameObject>(tmpInsideObjs);
        }

        // On success this mechanism finishes, and so does every other level mechanism whose own
        // condition now also holds. On failure only this mechanism returns to MECH_ACTIVE.
        if (mech.mechanismFinishCond.CheckCondition())
        {
            mech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
            foreach (int mechId in levelMechanisms)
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
            mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
        }

    }

    /// <summary>
    /// Acts only when the key point's finish condition holds, and dispatches on its position in
    /// levelKeyPoints. An id that is not in the list gives -1, which matches no case.
    /// </summary>
    public override void FinishKeyPoint(int id)
    {
        NewKeyPoint kp = NewKeyPointManager.instance.GetKeyPoint(id);

        if (kp.keyPointFinishCond.CheckCondition())
        {
            int index = levelKeyPoints.IndexOf(id);
            switch (index)
            {
                case 0:
                    // The key point stays RUNNING until the cutscene responds, and only then
                    // becomes FINISH.
                    kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
                    NewGameManager.PlayCutsceneAndGetResponse("Stick_Fragment_Connect", "Intro", delegate ()
                    {
                        kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                     });
                    break;
                case 1:
                    kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
                    NewGameManager.PlayCutsceneAndGetResponse("Stone_Dragon_Connect", "Intro", delegate ()
                    {
                        kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                     });
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                    // The ball is inside and the hole is empty, so it plays the "ToOutHole"
                    // cutscene numbered index - 1: position 2 plays "ToOutHole1" and position 5
                    // plays "ToOutHole4".
                    if (outside[index-2] == BALLTYPE.None && inside[index-2] != BALLTYPE.None)
                    {
                        kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
                        // Marking every mechanism RUNNING keeps all hole key points inactive in
                        // UpdateKeyPoint until the cutscene callback restores them.
                        foreach (int mechId in levelMechanisms)
                        {
                            NewMechanism tmp = NewMechanismManager.instance.GetMechanism(mechId);
                            tmp.mechanismState = NewMechanism.MechanismState.MECH_RUNNING;
                        }
                        NewGameManager.PlayCutsceneAndGetResponse("ToOutHole"+(index-1), "Intro", delegate () {
                            kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                            foreach (int mechId in levelMechanisms)
                            {
                                NewMechanism tmp = NewMechanismManager.instance.GetMechanism(mechId);
                                tmp.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                            }
                        });
                    }
                    else if (outside[index - 2] != BALLTYPE.None && inside[index - 2] == BALLTYPE.None)
                    {
                        // The reverse case: the hole holds a ball and the inner slot is empty, so
                        // the "FromOutHole" cutscene brings it back.
                        kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
                        foreach (int mechId in levelMechanisms)
                        {
                            NewMechanism tmp = NewMechanismManager.instance.GetMechanism(mechId);
                            tmp.mechanismState = NewMechanism.MechanismState.MECH_RUNNING;
                        }
                        NewGameManager.PlayCutsceneAndGetResponse("FromOutHole"+(index-1), "Intro", delegate () {
                            // Completion check: each inner ball name plus "Hole" must equal the
                            // name of the object at the same index. For example, Blue matches an
                            // object named "BlueHole". Only the length of the shorter list is
                            // compared, and if that length is zero the check passes.
                            bool b = true;
                            for(int i = 0; i < Mathf.Min(inside.Count, insideObjs.Count); i++)
                            {
                                if(inside[i].ToString()+"Hole" != insideObjs[i].name)
                                {
                                    b = false;
                                    break;
                                }
                            }
                            if (b)
                            {
                                // On a full match, the key points at positions 2..5 and every
                                // mechanism are finished, so levelKeyPoints needs at least six
                                // entries.
                                for (int i = 2; i <= 5; i++)
                                {
                                    NewKeyPoint tmp = NewKeyPointManager.instance.GetKeyPoint(levelKeyPoints[i]);
                                    tmp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                                }
                                foreach(int mechId in levelMechanisms)
                                {
                                    NewMechanism tmp = NewMechanismManager.instance.GetMechanism(mechId);
                                    tmp.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                                }
                            }
                            else
                            {
                                kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                                foreach (int mechId in levelMechanisms)
                                {
                                    NewMechanism tmp = NewMechanismManager.instance.GetMechanism(mechId);
                                    tmp.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                                }
                            }
                                
                        });

                    }
                    else
                    {
                        // Both slots are empty or both are full, so no move is possible and the
                        // key point simply returns to ACTIVE.
                        kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                    }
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
        base.SetMechanismActiveCondition(id);
    }

    public override void SetMechanismFinishCondition(int id)
    {
        base.SetMechanismFinishCondition(id);
    }

    public override void SetMechanismObjects(int id)
    {
        base.SetMechanismObjects(id);
    }

    /// <summary>
    /// Every step requires this level to be LEVEL_ACTIVE. Each step after the first also requires
    /// the previous entry in levelSteps to be STEP_FINISH, which chains steps in list order. For
    /// example, with levelSteps [10, 11, 12], step 11 waits for 10 and step 12 waits for 11.
    /// </summary>
    public override void SetStepActiveCondition(int id)
    {
        NewGameCondition cond = new NewGameCondition();
        cond.condState = NewGameCondition.Condition.COND_LEVEL;
        Dictionary<int, NewLevelManager.LevelState> condLevel = new Dictionary<int, NewLevelManager.LevelState>();
        condLevel.Add(levelId, NewLevelManager.LevelState.LEVEL_ACTIVE);
        cond.condLevel = condLevel;

        int index = levelSteps.IndexOf(id);
        if (index != 0)
        {
            cond.condState |= NewGameCondition.Condition.COND_STEP;
            Dictionary<int, NewStep.StepState> condStep = new Dictionary<int, NewStep.StepState>();
            condStep.Add(levelSteps[index - 1], NewStep.StepState.STEP_FINISH);
            cond.condStep = condStep;
        }
         
        NewStepManager.instance.GetStep(id).stepActiveCond = cond;
    }

    public override void SetStepFinishCondition(int id)
    {
        base.SetStepFinishCondition(id);
    }

    /// <summary>
    /// Drives key point states each update using the key point's position in levelKeyPoints.
    /// Positions 0 and 1 only go from INACTIVE to ACTIVE once their active condition holds.
    /// </summary>
    public override void UpdateKeyPoint(int id)
    {
        NewKeyPoint kp = NewKeyPointManager.instance.GetKeyPoint(id);
        int index = levelKeyPoints.IndexOf(id);
        switch (kp.keyPointState)
        {
            case NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE:
                if (kp.keyPointActiveCond.CheckCondition())
                {
                    switch (index)
                    {
                        case 0:
                        case 1:   
                            kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                            break;
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                            // While any mechanism is RUNNING, a hole key point stays INACTIVE.
                            // Otherwise it activates only when exactly one side of its slot pair
                            // holds a ball, meaning a move is possible.
                            bool b = false;
                            foreach(int mechId in levelMechanisms)
                            {
                                NewMechanism tmp = NewMechanismManager.instance.GetMechanism(mechId);
                                if (tmp.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
                                {
                                    b = true;
                                    break;
                                }
                            }
                            if (b)
                            {
                                kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE;
                            }
                            else
                            {
                                if (outside[index - 2] == BALLTYPE.None && inside[index - 2] != BALLTYPE.None)
                                {
                                    kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                                }
                                else if (outside[index - 2] != BALLTYPE.None && inside[index - 2] == BALLTYPE.None)
                                {
                                    kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                                }
                            }
                            break;

                    }
                }
                break;
            // An already active hole key point drops back to INACTIVE when a mechanism starts
            // running, or when its slot pair becomes both empty or both full, for example after
            // the ring rotates. Positions 0 and 1 are left as they are.
            case NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE:
                switch (index)
                {
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        bool b = false;
                        foreach (int mechId in levelMechanisms)
                        {
                            NewMechanism tmp = NewMechanismManager.instance.GetMechanism(mechId);
                            if (tmp.mechanismState == NewMechanism.MechanismState.MECH_RUNNING)
                            {
                                b = true;
                                break;
                            }
                        }
                        if (b)
                        {
                            kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE;
                        }
                        else
                        {
                            if(outside[index-2] == BALLTYPE.None && inside[index - 2] == BALLTYPE.None)
                            {
                                kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE;
                            }
                            else if (outside[index - 2] != BALLTYPE.None && inside[index - 2] != BALLTYPE.None)
                            {
                                kp.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE;
                            }
                        }
                        break;

                }
                break;
        }
    }

    /// <summary>
    /// Advances the level through inactive, active, perform and finish.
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

                    // On entry the UI is created, the collect button is loaded and every item in
                    // levelCollectItems is enabled.
                    NewGameManager.InstantiateUI();
                    NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
                    foreach(int item in levelCollectItems)
                    {
                        CollectManager.instance.SetItemActive(item, true);
                    }
                }
                break;
            case LevelState.LEVEL_ACTIVE:
                if (levelFinishCond.CheckCondition())
                {
                    // LEVEL_PERFORM takes the level out of the ACTIVE branch, so the clear
                    // cutscene is started only once while it plays.
                    SetLevelState(LevelState.LEVEL_PERFORM);
                    NewGameManager.PlayCutsceneAndGetResponse("ClearCutscene", "Intro", delegate () {
                        SetLevelState(LevelState.LEVEL_FINISH);
                        // The saved language is loaded with the system language name as the
                        // argument. Simplified or traditional Chinese selects the Chinese end
                        // subtitles, and any other value selects the foreign ones.
                        var prefLanguage = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
                        if (prefLanguage == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || prefLanguage == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
                        {
                            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE);
                        }
                        else
                        {
                            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN);
                        }
                        // Unsubscribes this manager's OnSceneLoaded from sceneLoaded once the
                        // level has finished.
                        SceneManager.sceneLoaded -= OnSceneLoaded;
                    });
                    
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

    public override void UpdateStep(int id)
    {
        base.UpdateStep(id);
    }

    /// <summary>
    /// Moves the ball in inner slot index to the outer hole and leaves the inner slot None. The
    /// child named after the ball color is shown under the hole object and hidden under the inner
    /// object.
    /// </summary>
    public void MoveBallToOutHole(int index)
    {
        BALLTYPE ball = inside[index];
        outside[index] = ball;
        inside[index] = BALLTYPE.None;  //// temp none

        outsideObjs[index].transform.Find(ball.ToString()).gameObject.SetActive(true);
        insideObjs[index].transform.Find(ball.ToString()).gameObject.SetActive(false);
    }

    /// <summary>
    /// Reverse of MoveBallToOutHole: the outer ball returns to inner slot index, the hole becomes
    /// None and the color child's visibility swaps back. Both methods use the same slot index that
    /// FinishKeyPoint reads as position minus 2.
    /// </summary>
    public void MoveBallFromOutHole(int index)
    {
        BALLTYPE ball = outside[index];
        inside[index] = ball;
        outside[index] = BALLTYPE.None; //// temp none

        outsideObjs[index].transform.Find(ball.ToString()).gameObject.SetActive(false);
        insideObjs[index].transform.Find(ball.ToString()).gameObject.SetActive(true);
    }
}
