/*
 * Keeps NewStep objects by step id in one persistent instance. It runs their condition setters on
 * AddStep and at Start, calls their update handlers every frame, and copies the dictionary to
 * stepList and back around Unity serialization.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewStepManager : MonoBehaviour, ISerializationCallbackReceiver
{
    [System.Serializable]
    public class NewStepDictListEntry : DictListEntry<int, NewStep>
    {
        public NewStepDictListEntry(int k, NewStep v) : base(k, v) { }
    }

	public List<NewStepDictListEntry> stepList;

	Dictionary<int, NewStep> _steps = new Dictionary<int, NewStep>();

	public static NewStepManager instance
	{
		get { return _instance; }
	}
	private static NewStepManager _instance;

	/// <summary>
	/// The first instance to wake is kept across scene loads; later ones destroy their own object.
	/// </summary>
	void Awake()
	{
		if (_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start () 
	{
        // Start and Update call the delegates without a null check, so every registered step needs
        // all three handlers attached before they run, or a NullReferenceException is thrown.
        foreach (KeyValuePair<int, NewStep> pair in _steps)
        {
            pair.Value.setStepActiveCondition(pair.Key);
            pair.Value.setStepFinishCondition(pair.Key);
        }
	}

	// Update is called once per frame
	void Update () 
	{
		foreach (KeyValuePair<int, NewStep> pair in _steps)
		{
            pair.Value.updateStep(pair.Key);
		}
	}

    public void Clear()
    {
        _steps.Clear();
    }

    public void AddStep(NewStep step)
    {
        // A duplicate stepId makes Dictionary.Add throw. A missing active-condition setter is
        // reported and also skips the finish-condition setter.
        _steps.Add(step.stepId, step);
        
        if (step.setStepActiveCondition == null)
        {
            NewGameManager.ShowMessageBox("Step.setStepActiveCondition is null!");
            return;
        }
        step.setStepActiveCondition(step.stepId);

        if (step.setStepFinishCondition == null)
        {
            NewGameManager.ShowMessageBox("Step.setStepFinishCondition is null!");
            return;
        }
        step.setStepFinishCondition(step.stepId);
    }

    public NewStep GetStep(int id)
    {
        // Throws KeyNotFoundException for an unregistered id, as the Attach and Detach methods do.
        return _steps[id];
    }

    public void AttachUpdateStepHandler(int id, NewStep.UpdateStepHandler e)
    {
        _steps[id].updateStep += e;
    }

    public void DetachUpdateStepHandler(int id, NewStep.UpdateStepHandler e)
    {
        _steps[id].updateStep -= e;
    }

    public void AttachSetStepActiveConditionHandler(int id, NewStep.SetStepActiveConditionHandler e)
    {
        _steps[id].setStepActiveCondition += e;
    }

    public void DetachSetStepActiveConditionHandler(int id, NewStep.SetStepActiveConditionHandler e)
    {
        _steps[id].setStepActiveCondition -= e;
    }

    public void AttachSetStepFinishConditionHandler(int id, NewStep.SetStepFinishConditionHandler e)
    {
        _steps[id].setStepFinishCondition += e;
    }

    public void DetachSetStepFinishConditionHandler(int id, NewStep.SetStepFinishConditionHandler e)
    {
        _steps[id].setStepFinishCondition -= e;
    }

	/* For Unity Serialization */
	public void OnBeforeSerialize()
	{
        stepList.Clear();
		foreach (var kvp in _steps)
		{
            stepList.Add(new NewStepDictListEntry(kvp.Key, kvp.Value));
		}
	}

	public void OnAfterDeserialize()
	{
        _steps.Clear();
		foreach (var entry in stepList)
		{
            // A duplicate key in stepList makes Dictionary.Add throw here.
            _steps.Add(entry.key, entry.value);
		}
	}
}
