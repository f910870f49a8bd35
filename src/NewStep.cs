/*
 * Holds one step's state, the key point and mechanism id lists read from GameData.Step_Data for
 * its id, and handler delegates that NewStepManager calls with the step id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NewStep
{
    public enum StepState
    {
        STEP_INACTIVE,
        STEP_ACTIVE,
        STEP_PERFORM,
        STEP_FINISH
    }

	public delegate void UpdateStepHandler(int id);
    public delegate void SetStepActiveConditionHandler(int id);
    public delegate void SetStepFinishConditionHandler(int id);

    /// <summary>
    /// Starts as STEP_INACTIVE, which the constructor also sets explicitly.
    /// </summary>
    public StepState stepState;

    public int stepId;

    public List<int> stepKeyPoints;
    public List<int> stepMechanisms;

    public NewGameCondition stepActiveCond;
    public NewGameCondition stepFinishCond;

    public UpdateStepHandler updateStep;
    public SetStepActiveConditionHandler setStepActiveCondition;
    public SetStepFinishConditionHandler setStepFinishCondition;

    /// <summary>
    /// Reads the Step_Data entry once for each list.
    /// </summary>
    public NewStep(int id)
    {
        stepState = StepState.STEP_INACTIVE;
        stepId = id;
        stepKeyPoints = GameData.Step_Data.GetData(id).keyPoints;
        stepMechanisms = GameData.Step_Data.GetData(id).mechanisms;
    }
}
