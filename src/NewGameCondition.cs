/*
 * A serializable condition whose condState bit flags choose which checks CheckCondition runs
 * against the live level, step, key point and mechanism managers. The checks run in a fixed order,
 * and the first one that fails returns false. If no selected check fails the result is true, so
 * COND_NONE always passes.
 */
using System.Collections.Generic;

[System.Serializable]
public class NewGameCondition
{
    /// <summary>
    /// Each member is a distinct bit, so several can be combined in condState; the values do not
    /// rise in declaration order.
    /// </summary>
    public enum Condition
    {
        COND_NONE           = 0,
        COND_STEP           = 0x0001,
        COND_ANY_KEYPOINT   = 0x0002,
        COND_ALL_KEYPOINT   = 0x0040,
        COND_INDEX_MECH     = 0x0004,
        COND_STATE_MECH     = 0x0008,
        COND_LEVEL          = 0x0010,
        COND_STRING_EQUAL   = 0x0020,
        COND_IMPOSSIBLE     = 0x1000,
    }

    public Condition condState;
    public DictListEntry<string, string> condStr;
    public Dictionary<int, NewLevelManager.LevelState> condLevel;
    public Dictionary<int, NewStep.StepState> condStep;
    public List<DictListEntry<int, NewKeyPoint.KeyPointState>> condKeyPoints;
    public List<Dictionary<int, int>> condIndexMechanisms;
    public Dictionary<int, NewMechanism.MechanismState> condStateMechanisms;

    public bool CheckCondition()
    {
        // COND_IMPOSSIBLE forces false whatever other flags are set.
        if ((condState & Condition.COND_IMPOSSIBLE) != 0)
        {
            return false;
        }

        if ((condState & Condition.COND_STRING_EQUAL) != 0)
        {
            // Compares the pair's own key string with its value string.
            if (condStr.key != condStr.value)
            {
                return false;
            }
        }

        if ((condState & Condition.COND_LEVEL) != 0)
        {
            // Only each entry's value is used: every one is compared with the single current
            // levelState, and the keys are ignored.
            foreach (KeyValuePair<int, NewLevelManager.LevelState> iter in condLevel)
            {
                NewLevelManager levelManager = NewGameManager.instance.levelManager;
                if (levelManager.levelState != iter.Value)
                {
                    return false;
                }
            }
        }

        if ((condState & Condition.COND_STEP) != 0)
        {
            foreach (KeyValuePair<int, NewStep.StepState> iter in condStep)
            {
                NewStep step = NewStepManager.instance.GetStep(iter.Key);
                if (step.stepState != iter.Value)
                {
                    return false;
                }
            }
        }

        if ((condState & Condition.COND_ALL_KEYPOINT) != 0)
        {
            // COND_ALL_KEYPOINT and COND_ANY_KEYPOINT read the same condKeyPoints list: here every
            // entry must match, while below at least one must. An empty list passes ALL but fails
            // ANY.
            foreach (DictListEntry<int, NewKeyPoint.KeyPointState> iter in condKeyPoints)
            {
                NewKeyPoint point = NewKeyPointManager.instance.GetKeyPoint(iter.key);
                if (point.keyPointState != iter.value)
                {
                    return false;
                }
            }
        }

        if ((condState & Condition.COND_ANY_KEYPOINT) != 0)
        {
            bool isAnyOk = false;
            foreach (DictListEntry<int, NewKeyPoint.KeyPointState> iter in condKeyPoints)
            {
                NewKeyPoint point = NewKeyPointManager.instance.GetKeyPoint(iter.key);
                if (point.keyPointState == iter.value)
                {
                    isAnyOk = true;
                    break;
                }
            }

            if (!isAnyOk)
            {
                return false;
            }
        }

        if ((condState & Condition.COND_INDEX_MECH) != 0)
        {
            // Groups are ORed and the entries within a group ANDed. For [{1:2, 3:0}, {1:1}] the
            // check passes if mechanism 1 has index 2 and mechanism 3 has index 0, or if mechanism
            // 1 has index 1. An empty list leaves isAnyOk true and passes.
            bool isAnyOk = true;
            foreach (Dictionary<int, int> mechIndexes in condIndexMechanisms)
            {
                // Reset for each group so that a failure in an earlier group does not carry over.
                isAnyOk = true;
                foreach (KeyValuePair<int, int> iter in mechIndexes)
                {
                    NewMechanism mechanism = NewMechanismManager.instance.GetMechanism(iter.Key);
                    if (mechanism.mechanismIndex != iter.Value)
                    {
                        isAnyOk = false;
                        break;
                    }
                }

                if (isAnyOk)
                {
                    break;
                }
            }

            if (!isAnyOk)
            {
                return false;
            }
        }

        if ((condState & Condition.COND_STATE_MECH) != 0)
        {
            foreach (KeyValuePair<int, NewMechanism.MechanismState> iter in condStateMechanisms)
            {
                NewMechanism mechanism = NewMechanismManager.instance.GetMechanism(iter.Key);
                if (mechanism.mechanismState != iter.Value)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
