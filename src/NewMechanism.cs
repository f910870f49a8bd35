/*
 * Models one clickable puzzle mechanism whose type, step and cutscene list are read from
 * GameData.Mechanism_Data by id. ChooseMechanism is the click entry point. It accepts only ACTIVE
 * or CHOOSED mechanisms and branches on the type. Most branches mark the mechanisms involved
 * RUNNING through NewMechanismManager.instance so further clicks are refused, then start cutscenes
 * or translations whose completion callback is onMechanismChoosed. That callback advances the
 * cutscene index or rewrites the attached state, object and id lists, then calls
 * changeMechanismState with the id. The outObj field and the choosed list carry data from the
 * click to its callback.
 */
using UnityEngine;
using Slate;
using System.Collections.Generic;

[System.Serializable]
public class NewMechanism
{
    public enum MechanismType
    {
        /// <summary>
        /// Values are cast from the integer type field in Mechanism_Data, so each number must match
        /// the data; the members are not in numeric order.
        /// </summary>
        MECH_ONCE_CLICK = 1,
        MECH_MULT_CLICK = 2,

        MECH_MULT_CLICK_DLC_LEVEL2_RIGHT = 38,
        MECH_MULT_CLICK_DLC_LEVEL2_UP = 39,

        MECH_MULT_CLICK_DLC_LEVEL3 = 31,
        MECH_ONCE_CLICK_DLC_LEVEL6 = 61,
        MECH_MULT_CLICK_DLC_LEVEL7 = 71
    }

    public enum MechanismState
    {
        /// <summary>
        /// MECH_INACTIVE is the zero value and the constructor does not set the state, so a new
        /// mechanism starts inactive and ignores clicks until something makes it active.
        /// </summary>
        MECH_INACTIVE,
        MECH_ACTIVE,
        /// <summary>
        /// RUNNING refuses clicks while a cutscene or translation plays; CHOOSED marks a selected
        /// mechanism in the LEVEL3 and LEVEL7 puzzles and still lets clicks through.
        /// </summary>
        MECH_RUNNING,
        MECH_FINISH,

        MECH_CHOOSED
    }

    /// <summary>
    /// Each handler receives the mechanism id. NewMechanismManager calls the two condition setters
    /// on registration or at Start and calls updateMechanism every frame, and onMechanismChoosed
    /// calls changeMechanismState last.
    /// </summary>
    public delegate void SetMechanismActiveConditionHandler(int id);
    public delegate void SetMechanismFinishConditionHandler(int id);
    public delegate void UpdateMechanismHandler(int id);
    public delegate void ChangeMechanismStateHandler(int id);

    public MechanismState mechanismState;

    public int mechanismId;
    public int stepId;

    public MechanismType mechanismType;

    /// <summary>
    /// mechanismCut holds cutscene names and mechanismIndex is a 1-based position in it, so the
    /// entry played is mechanismCut[mechanismIndex - 1].
    /// </summary>
    public List<string> mechanismCut;
    public int mechanismIndex;

    public NewGameCondition mechanismActiveCond;
    public NewGameCondition mechanismFinishCond;

    /// <summary>
    /// The three attached lists are parallel by position. Object i is moved according to
    /// attachedStates[i], and LEVEL7 swaps the same two positions in all three lists.
    /// </summary>
    public List<GameObject> attachedObjs;
    public List<int> attachedStates; // must match model index
    public List<int> attachedMechs;

    /// <summary>
    /// For LEVEL7, holds the 0-based positions in attachedMechs of the stones clicked so far. Each
    /// click appends to every attached stone's list, and the lists are cleared together.
    /// </summary>
    public List<int> choosed;

    public SetMechanismActiveConditionHandler setMechanismActiveCondition;
    public SetMechanismFinishConditionHandler setMechanismFinishCondition;

    public UpdateMechanismHandler updateMechanism;
    public ChangeMechanismStateHandler changeMechanismState;

    /// <summary>
    /// Set from the inspector; NewMechanismManager.OnValidate clears it and clicks the mechanism if
    /// it is ACTIVE or CHOOSED.
    /// </summary>
    public bool debugClick;

    /// <summary>
    /// Clone made by the LEVEL2 branches of ChooseMechanism. onMechanismChoosed copies its local
    /// position to the original object and then destroys it.
    /// </summary>
    private GameObject outObj;

    /// <summary>
    /// index defaults to 1, so the first cutscene plays first. The attached lists are kept by
    /// reference and may be null; MECH_MULT_CLICK checks attachedMechs for null, but the LEVEL2,
    /// LEVEL3 and LEVEL7 branches need the lists set.
    /// </summary>
    public NewMechanism(int id, int index = 1, List<GameObject> objs = null, List<int> states = null, List<int> mechs = null)
    {
        mechanismId = id;
        mechanismType = (MechanismType)GameData.Mechanism_Data.GetData(id).type;
        stepId = GameData.Mechanism_Data.GetData(id).stepId;
        mechanismCut = GameData.Mechanism_Data.GetData(id).stateCut;
        mechanismIndex = index;
        attachedObjs = objs;
        attachedStates = states;
        attachedMechs = mechs;

        choosed = new List<int>();
    }

    public void ChooseMechanism()
    {
        if (mechanismState == MechanismState.MECH_INACTIVE)
            return;
        if (mechanismState == MechanismState.MECH_RUNNING)
        {
            Debug.Log("mechanism cding...");
            return;
        }
        if (mechanismState == MechanismState.MECH_FINISH)
            return;

        // Used by the single-cutscene branches; LEVEL3 creates one controller per mechanism and
        // LEVEL7 plays through NewGameManager.
        CutsceneController mechCutscene = new CutsceneController();

        switch (mechanismType)
        {
            case MechanismType.MECH_ONCE_CLICK:
                // Plays only while the index is 1. onMechanismChoosed sets it to 2, so after one
                // completed run later clicks do nothing.
                if(mechanismIndex == 1)
                {
                    mechanismState = MechanismState.MECH_RUNNING;
                    mechCutscene.instance(mechanismCut[mechanismIndex - 1]);
                    mechCutscene.PlaySectionAndGetResponse("Intro", onMechanismChoosed);
                }
                break;
            case MechanismType.MECH_MULT_CLICK:
                mechanismState = MechanismState.MECH_RUNNING;
                // Other attached mechanisms that are ACTIVE are locked as RUNNING during the
                // cutscene; this method does not return them to ACTIVE.
                if(attachedMechs != null)
                {
                    foreach(var mechId in attachedMechs)
                    {
                        if(mechId != mechanismId)
                        {
                            NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                            if(mech.mechanismState == MechanismState.MECH_ACTIVE)
                                mech.mechanismState = MechanismState.MECH_RUNNING;
                        }
                    }
                }
                // Plays the current entry; onMechanismChoosed then moves the index on to the next
                // entry.
                mechCutscene.instance(mechanismCut[mechanismIndex - 1]);
                mechCutscene.PlaySectionAndGetResponse("Intro", onMechanismChoosed);
                break;
            
            case MechanismType.MECH_MULT_CLICK_DLC_LEVEL2_RIGHT:
                // Every listed id, including this one if present, is set RUNNING without checking
                // its state.
                foreach (var mechId in attachedMechs)
                {
                    NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                    mech.mechanismState = MechanismState.MECH_RUNNING;
                }
                mechCutscene.instance("LeftClickCutscene");
                mechCutscene.PlayOnlyOneSection("Intro");

                // Only the last entry's translation receives onMechanismChoosed, so the callback
                // is requested once per click.
                for (int i = 0; i < attachedStates.Count; i++)
                {
                    int mechState = attachedStates[i];
                    System.Action act = null;
                    if(i == attachedStates.Count - 1)
                        act = onMechanismChoosed;

                    // must match model
                    switch (mechState)
                    {
                        // States 1 and 2 share one translation argument and states 3 and 4
                        // another; state 5 also spawns a clone.
                        case 1:
                            NewGameManager.instance.PlayTranslation(attachedObjs[i], Vector3.zero, 1, act);
                            break;
                        case 2:
                            NewGameManager.instance.PlayTranslation(attachedObjs[i], Vector3.zero, 1, act);
                            break;
                        case 3:
                            NewGameManager.instance.PlayTranslation(attachedObjs[i], new Vector3(-0.01643f, 0, 0), 1, act);
                            break;
                        case 4:
                            NewGameManager.instance.PlayTranslation(attachedObjs[i], new Vector3(-0.01643f, 0, 0), 1, act);
                            break;
                        case 5:
                            // Clones the object at its current pose under the same parent and
                            // moves the clone to a fixed local x and y chosen by whether it is the
                            // first entry, keeping its local z. The clone and the original get the
                            // same translation.
                            var pos = attachedObjs[i].transform.position;
                            var rot = attachedObjs[i].transform.rotation;

                            outObj = NewGameManager.InstantiateObject(attachedObjs[i], pos, rot, attachedObjs[i].transform.parent);
                            
                            if (i == 0)
                                outObj.transform.localPosition = new Vector3(0.02829f, -0.02993f, outObj.transform.localPosition.z);
                            else
                                outObj.transform.localPosition = new Vector3(0.0283f, -0.01457f, outObj.transform.localPosition.z);

                            Debug.Log("Before Local " + outObj.transform.localPosition.ToString("f6") + " World " + outObj.transform.position.ToString("f6"));

                            // Only the original's translation carries the callback; the clone's
                            // gets null.
                            NewGameManager.instance.PlayTranslation(outObj, new Vector3(-0.01643f, 0, 0), 1, null);
                            NewGameManager.instance.PlayTranslation(attachedObjs[i], new Vector3(-0.01643f, 0, 0), 1, act);
                            break;
                    }
                }

                break;

            // Works like the RIGHT branch, but with the other cutscene, a vertical offset, and the
            // clone made for state 1 instead of state 5.
            case MechanismType.MECH_MULT_CLICK_DLC_LEVEL2_UP:
                foreach (var mechId in attachedMechs)
                {
                    NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                    mech.mechanismState = MechanismState.MECH_RUNNING;
                }
                mechCutscene.instance("RightClickCutscene");
                mechCutscene.PlayOnlyOneSection("Intro");

                for (int i = 0; i < attachedStates.Count; i++)
                {
                    int mechState = attachedStates[i];
                    System.Action act = null;
                    if (i == attachedStates.Count - 1)
                        act = onMechanismChoosed;

                    // must match model
                    switch (mechState)
                    {
                        case 1:
                            var pos = attachedObjs[i].transform.position;
                            var rot = attachedObjs[i].transform.rotation;

                            outObj = NewGameManager.InstantiateObject(attachedObjs[i], pos, rot, attachedObjs[i].transform.parent);

                            if (i == 0)
                                outObj.transform.localPosition = new Vector3(-0.00457f, -0.04518f, outObj.transform.localPosition.z);
                            else
                                outObj.transform.localPosition = new Vector3(-0.00456f, -0.02982f, outObj.transform.localPosition.z);

                            Debug.Log(outObj.transform.localPosition + " " + outObj.transform.position);
                            
                            NewGameManager.instance.PlayTranslation(outObj, new Vector3(0, 0.01525f, 0), 1, null);
                            NewGameManager.instance.PlayTranslation(attachedObjs[i], new Vector3(0, 0.01525f, 0), 1, act);
                            break;
                        case 2:
                            NewGameManager.instance.PlayTranslation(attachedObjs[i], new Vector3(0, 0.01525f, 0), 1, act);
                            break;
                        case 3:
                            NewGameManager.instance.PlayTranslation(attachedObjs[i], Vector3.zero, 1, act);
                            break;
                        case 4:
                            NewGameManager.instance.PlayTranslation(attachedObjs[i], new Vector3(0, 0.01525f, 0), 1, act);
                            break;
                        case 5:
                            NewGameManager.instance.PlayTranslation(attachedObjs[i], Vector3.zero, 1, act);
                            break;
                    }
                }

                break;

            case MechanismType.MECH_MULT_CLICK_DLC_LEVEL3:
                // A LEVEL3 mechanism that is already selected ignores further clicks.
                if(mechanismState == MechanismState.MECH_CHOOSED)
                    break;

                // Example with attached ids 10, 11 and 12 and a click on 11: ids 10 and 11 turn
                // RUNNING and play their current cutscenes, while 12 becomes CHOOSED at once. When
                // each cutscene ends, that mechanism becomes CHOOSED. Id 11 advances its index
                // through onMechanismChoosed, and id 10 advances its own index directly.
                foreach(var mechId in attachedMechs)
                {
                    NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                    if(mechId <= mechanismId)
                    {
                        mech.mechanismState = MechanismState.MECH_RUNNING;
                        CutsceneController mechCut = new CutsceneController();
                        mechCut.instance(mech.mechanismCut[mech.mechanismIndex - 1]);
                        mechCut.PlaySectionAndGetResponse("Intro", () => {
                            mech.mechanismState = MechanismState.MECH_CHOOSED;
                            if(mechId == mechanismId)
                                mech.onMechanismChoosed();
                            else
                            {
                                mech.mechanismIndex = mech.mechanismIndex % mech.mechanismCut.Count + 1;
                            }
                        });
                    }
                    else mech.mechanismState = MechanismState.MECH_CHOOSED;
                }

                break;

            case MechanismType.MECH_ONCE_CLICK_DLC_LEVEL6:
                
                // Same gate as MECH_ONCE_CLICK: index 1 plays the first cutscene. The callback
                // sets the index to 2 and may later set it back to 1.
                if (mechanismIndex == 1)
                {
                    mechanismState = MechanismState.MECH_RUNNING;
                    mechCutscene.instance(mechanismCut[mechanismIndex - 1]);
                    mechCutscene.PlaySectionAndGetResponse("Intro", onMechanismChoosed);
                }

                break;

            case MechanismType.MECH_MULT_CLICK_DLC_LEVEL7:

                // attachedMechs lists the stones of one LEVEL7 group, and cutscene names use the
                // clicked stone's 1-based position in that list.
                switch (mechanismState)
                {
                    // Clicking the stone that is already selected deselects it. All stones lock,
                    // its end cutscene plays, and then every stone returns to ACTIVE with an empty
                    // choosed list.
                    case MechanismState.MECH_CHOOSED:
                        foreach(var mechId in attachedMechs)
                            NewMechanismManager.instance.GetMechanism(mechId).mechanismState = MechanismState.MECH_RUNNING;

                        NewGameManager.PlayCutsceneAndGetResponse("StoneClickEndCutscene" + (attachedMechs.IndexOf(mechanismId) + 1), "Intro", () => {
                            foreach(var mechId in attachedMechs)
                            {
                                NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                                mech.mechanismState = MechanismState.MECH_ACTIVE;
                                mech.choosed.Clear();
                            }
                        });

                        break;
                    case MechanismState.MECH_ACTIVE:
                        // Remembers which stone, if any, was selected before this click so it can
                        // be restored after the cutscene; -1 means none.
                        int choosedMechId = -1;
                        foreach(var mechId in attachedMechs)
                        {
                            NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                            if(mech.mechanismState == MechanismState.MECH_CHOOSED)
                                choosedMechId = mechId;
                            
                            mech.mechanismState = MechanismState.MECH_RUNNING;
                        }

                        // After the click cutscene, the earlier selection is restored, every other
                        // stone becomes ACTIVE, and each stone records this stone's position.
                        NewGameManager.PlayCutsceneAndGetResponse("StoneClickCutscene" + (attachedMechs.IndexOf(mechanismId) + 1), "Intro", () => {
                            foreach(var mechId in attachedMechs)
                            {
                                NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                                if(mechId == choosedMechId)
                                    mech.mechanismState = MechanismState.MECH_CHOOSED;
                                else
                                    mech.mechanismState = MechanismState.MECH_ACTIVE;
                                    
                                mech.choosed.Add(attachedMechs.IndexOf(mechanismId));
                            }

                            // This must come after the loop, because the loop has just marked this
                            // stone ACTIVE.
                            mechanismState = MechanismState.MECH_CHOOSED;

                            // Two entries mean two different stones were picked in turn, since
                            // clicking the selected stone clears the lists. All stones lock again
                            // while the result plays.
                            if(choosed.Count == 2)
                            {
                                foreach(var mechId in attachedMechs)
                                {
                                    NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                                    mech.mechanismState = MechanismState.MECH_RUNNING;
                                }

                                // Positions that sum to 3 are the pairs (0,3) and (1,2). Both
                                // stones play their end cutscenes, only the second one's
                                // completion calls onMechanismChoosed, and that call leaves the
                                // lists unswapped.
                                if(choosed[0] + choosed[1] == 3)
                                {
                                    NewGameManager.PlayCutscene("StoneClickEndCutscene" + (choosed[0] + 1), "Intro");
                                    NewGameManager.PlayCutsceneAndGetResponse("StoneClickEndCutscene" + (choosed[1] + 1), "Intro", onMechanismChoosed);
                                }
                                else
                                {
                                    // Otherwise the 1-based positions name an exchange cutscene in
                                    // ascending order: choosed [2, 0] gives min 1 and max 3, so
                                    // the name is StoneExchangeFlashCutscene13.
                                    int minindex = Mathf.Min(choosed[0] + 1, choosed[1] + 1);
                                    int maxindex = Mathf.Max(choosed[0] + 1, choosed[1] + 1);

                                    NewGameManager.PlayCutsceneAndGetResponse("StoneExchangeFlashCutscene" + minindex + maxindex, "Intro", onMechanismChoosed);

                                    // ChangePosition runs 0.75 seconds later and reads choosed, so
                                    // the two entries must still be present then;
                                    // onMechanismChoosed clears them.
                                    NewGameManager.instance.InvokeActionDelay(ChangePosition, 0.75f);
                                }
                            }

                        });

                        break;
                }

                break;
        }
    }

    /// <summary>
    /// Completion callback for a click. It updates this mechanism's index or attached lists
    /// according to the type, then calls changeMechanismState, which must be attached because it is
    /// called without a null check.
    /// </summary>
    void onMechanismChoosed()
    {
        switch (mechanismType)
        {
            case MechanismType.MECH_ONCE_CLICK:
                mechanismIndex = 2;
                break;
            case MechanismType.MECH_MULT_CLICK:
                // Cycles through 1..Count; with three cutscenes, 1 goes to 2, 2 goes to 3 and 3
                // goes back to 1.
                mechanismIndex = mechanismIndex % mechanismCut.Count + 1;
                break;

            case MechanismType.MECH_MULT_CLICK_DLC_LEVEL2_RIGHT:
                // Each click moves RIGHT states from 3 to 4, from 4 to 5 and from 5 back to 3, and
                // leaves 1 and 2 unchanged.
                for (int i = 0; i < attachedStates.Count; i++)
                {
                    switch (attachedStates[i])
                    {
                        case 1:
                            break;
                        case 2:
                            break;
                        case 3:
                            attachedStates[i] = 4;
                            break;
                        case 4:
                            attachedStates[i] = 5;
                            break;
                        case 5:
                            Debug.Log("After Local " + outObj.transform.localPosition.ToString("f6") + " World " + outObj.transform.position.ToString("f6"));
                            
                            // The state-5 object takes the clone's current local position before
                            // the clone is destroyed.
                            attachedObjs[i].transform.localPosition = outObj.transform.localPosition;
                            attachedStates[i] = 3;
                            GameObject.Destroy(outObj);
                            break;
                    }
                }
                break;

            case MechanismType.MECH_MULT_CLICK_DLC_LEVEL2_UP:
                // UP states go from 1 to 4, from 4 to 2 and from 2 back to 1, and the state-1
                // object takes the clone's local position; states 3 and 5 stay unchanged.
                for (int i = 0; i < attachedStates.Count; i++)
                {
                    switch (attachedStates[i])
                    {
                        case 1:
                            attachedObjs[i].transform.localPosition = outObj.transform.localPosition;
                            attachedStates[i] = 4;
                            GameObject.Destroy(outObj);
                            break;
                        case 2:
                            attachedStates[i] = 1;
                            break;
                        case 3:
                            break;
                        case 4:
                            attachedStates[i] = 2;
                            break;
                        case 5:
                            break;
                    }
                }
                break;

            case MechanismType.MECH_MULT_CLICK_DLC_LEVEL3:
                mechanismIndex = mechanismIndex % mechanismCut.Count + 1;
                break;

            case MechanismType.MECH_ONCE_CLICK_DLC_LEVEL6:

                mechanismIndex = 2;
                // Uses the third entry of levelKeyPoints. If that key point is already RUNNING,
                // the finish cutscene plays and marks it FINISH.
                NewKeyPoint tmpKeyPoint = NewKeyPointManager.instance.GetKeyPoint(NewGameManager.instance.levelManager.levelKeyPoints[2]);
                if (tmpKeyPoint.keyPointState == NewKeyPoint.KeyPointState.KEYPOINT_RUNNING)
                {
                    NewGameManager.PlayCutsceneAndGetResponse("BottomChipFinishCutscene ", "Intro", () => { 
                        tmpKeyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                    });
                }
                else
                {
                    // Otherwise Section1 of the second cutscene plays and the key point is checked
                    // again. If it is still not running, it becomes INACTIVE, the index returns to
                    // 1, and mechanismCut[2] plays, after which this mechanism is ACTIVE again.
                    // mechanismCut therefore needs at least three entries.
                    NewGameManager.PlayCutsceneAndGetResponse(mechanismCut[mechanismIndex - 1], "Section1", () =>
                    {
                        if (tmpKeyPoint.keyPointState == NewKeyPoint.KeyPointState.KEYPOINT_RUNNING)
                        {
                            NewGameManager.PlayCutsceneAndGetResponse("BottomChipFinishCutscene ", "Intro", () =>
                            {
                                tmpKeyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                            });
                        }
                        else
                        {
                            tmpKeyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE;

                            mechanismIndex = 1;
                            
                            NewGameManager.PlayCutsceneAndGetResponse(mechanismCut[mechanismIndex + 1], "Section", () => {
                                mechanismState = MechanismState.MECH_ACTIVE;
                            });
                        }
                    });
                }

                break;

            case MechanismType.MECH_MULT_CLICK_DLC_LEVEL7:
                // Only a pair that does not sum to 3 is an exchange. The two positions are swapped
                // in this stone's three parallel lists; for example, choosed [0, 2] swaps entries
                // 0 and 2.
                if(choosed[0] + choosed[1] != 3)
                {
                    int tmp = attachedStates[choosed[0]];
                    attachedStates[choosed[0]] = attachedStates[choosed[1]];
                    attachedStates[choosed[1]] = tmp;

                    tmp = attachedMechs[choosed[0]];
                    attachedMechs[choosed[0]] = attachedMechs[choosed[1]];
                    attachedMechs[choosed[1]] = tmp;

                    GameObject tmpObj = attachedObjs[choosed[0]];
                    attachedObjs[choosed[0]] = attachedObjs[choosed[1]];
                    attachedObjs[choosed[1]] = tmpObj;
                }

                // Clears every stone's choosed list so the next two clicks start a new pair.
                foreach(var mechId in attachedMechs)
                {
                    NewMechanism mech = NewMechanismManager.instance.GetMechanism(mechId);
                    mech.choosed.Clear();
                }


                break;

            default:
                break;
        }

        changeMechanismState(mechanismId);
    }

    /// <summary>
    /// Row r, column c of the table is the offset of slot c from slot r, with the slots at (0,0,0),
    /// (x,0,z), (0,-y,0) and (x,-y,z). Each exchanged object's local position becomes the offset
    /// from its mechanism's slot to the slot it moves into.
    /// </summary>
    private void ChangePosition()
    {
        float x = 0.0094f;
        float y = 0.0171f;
        float z = 0.0159f;

        List<List<Vector3>> posList = new List<List<Vector3>>();
        posList.Add(new List<Vector3>{new Vector3(0, 0, 0), 
                                        new Vector3(x, 0, z),
                                        new Vector3(0, -y, 0), 
                                        new Vector3(x, -y, z)});
        posList.Add(new List<Vector3>{new Vector3(-x, 0, -z), 
                                        new Vector3(0, 0, 0),
                                        new Vector3(-x, -y, -z), 
                                        new Vector3(0, -y, 0)});
        posList.Add(new List<Vector3>{new Vector3(0, y, 0), 
                                        new Vector3(x, y, z),
                                        new Vector3(0, 0, 0), 
                                        new Vector3(x, 0, z)});
        posList.Add(new List<Vector3>{new Vector3(-x, y, -z), 
                                        new Vector3(0, y, 0),
                                        new Vector3(-x, 0, -z), 
                                        new Vector3(0, 0, 0)});

        // The position in levelManager.levelMechanisms minus one selects the row, so these
        // mechanisms must sit at indices 1 to 4 there. Example: choosed [0, 2] with the first
        // stone at index 1 gives row 0 and column 2, so attachedObjs[0] moves to (0, -y, 0).
        int index0 = NewGameManager.instance.levelManager.levelMechanisms.IndexOf(attachedMechs[choosed[0]]);
        int index1 = NewGameManager.instance.levelManager.levelMechanisms.IndexOf(attachedMechs[choosed[1]]);

        Vector3 tmppos1 = posList[index0 - 1][choosed[1]];
        Vector3 tmppos2 = posList[index1 - 1][choosed[0]];

        attachedObjs[choosed[0]].transform.localPosition = tmppos1;
        attachedObjs[choosed[1]].transform.localPosition = tmppos2;

    }
}
