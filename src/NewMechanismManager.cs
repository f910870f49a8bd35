/*
 * Registers NewMechanism objects by id in one persistent instance. It runs their condition setters
 * on registration and at Start, calls their update handler every frame, and lets other code attach
 * or detach handlers and trigger clicks by id. Because Unity does not serialize dictionaries, the
 * dictionary is copied to mechanismList before serialization and rebuilt from it afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewMechanismManager : MonoBehaviour, ISerializationCallbackReceiver
{
    [System.Serializable]
    public class NewMechanismDictListEntry : DictListEntry<int, NewMechanism>
    {
        public NewMechanismDictListEntry(int k, NewMechanism v) : base(k, v) { }
    }

    /// <summary>
    /// Serialized copy of _mechanisms; it is rebuilt before each serialization, so direct edits to
    /// it are overwritten.
    /// </summary>
    public List<NewMechanismDictListEntry> mechanismList;

    Dictionary<int, NewMechanism> _mechanisms = new Dictionary<int, NewMechanism>();

    public static NewMechanismManager instance
    {
        get { return _instance; }
    }
    private static NewMechanismManager _instance;

    void Awake()
    {
        // The first instance to wake is kept and survives scene loads; any later one destroys its
        // own object.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // As AddMechanism does, a missing handler is reported and skipped.
        foreach (KeyValuePair<int, NewMechanism> pair in _mechanisms)
        {
            // A missing active-condition setter also skips the finish-condition setter for that
            // mechanism.
            if (pair.Value.setMechanismActiveCondition == null)
            {
                NewGameManager.ShowMessageBox("Mech.setMechanismActiveCondition is null!");
                continue;
            }
            pair.Value.setMechanismActiveCondition(pair.Key);
            if (pair.Value.setMechanismFinishCondition == null)
            {
                NewGameManager.ShowMessageBox("Mech.setMechanismFinishCondition is null!");
                continue;
            }
            pair.Value.setMechanismFinishCondition(pair.Key);
        }
    }

    // Update is called once per frame
    void Update()
    {
        foreach (KeyValuePair<int, NewMechanism> pair in _mechanisms)
        {
            // A mechanism whose handlers were not attached (as after deserialization) is skipped.
            if (pair.Value.updateMechanism != null)
                pair.Value.updateMechanism(pair.Key);
        }
    }

    void OnValidate()
    {
        foreach (KeyValuePair<int, NewMechanism> pair in _mechanisms)
        {
            // OnValidate runs in the editor when inspector values change. The flag is cleared
            // first, so each toggle causes at most one click.
            if(pair.Value.debugClick)
            {
                pair.Value.debugClick = false;
                if(pair.Value.mechanismState == NewMechanism.MechanismState.MECH_ACTIVE 
                || pair.Value.mechanismState == NewMechanism.MechanismState.MECH_CHOOSED)
                    pair.Value.ChooseMechanism();
            }
        }
    }

    public void Clear()
    {
        _mechanisms.Clear();
    }

    public NewMechanism GetMechanism(int id)
    {
        // Throws KeyNotFoundException for an unregistered id; the Attach, Detach and
        // ChooseMechanism methods index the dictionary the same way.
        return _mechanisms[id];
    }

    public void AddMechanism(NewMechanism mech)
    {
        // A duplicate id makes Dictionary.Add throw before any setter runs. The setters run
        // immediately, so they must be set on the object before this call. Setters added later
        // through the Attach methods, which need the id already registered, run only in Start and
        // only if Start has not yet run.
        _mechanisms.Add(mech.mechanismId, mech);

        if (mech.setMechanismActiveCondition == null)
        {
            NewGameManager.ShowMessageBox("Mech.setMechanismActiveCondition is null!");
            return;
        }
        mech.setMechanismActiveCondition(mech.mechanismId);

        if (mech.setMechanismFinishCondition == null)
        {
            NewGameManager.ShowMessageBox("Mech.setMechanismFinishCondition is null!");
            return;
        }
        mech.setMechanismFinishCondition(mech.mechanismId);
    }

    public void ChooseMechanism(int id)
    {
        _mechanisms[id].ChooseMechanism();
    }

    public void AttachSetMechanismActiveConditionHandler(int id, NewMechanism.SetMechanismActiveConditionHandler e)
    {
        // Uses +=, so several handlers can share one delegate, and each is called with the id.
        _mechanisms[id].setMechanismActiveCondition += e;
    }

    public void DetachSetMechanismActiveConditionHandler(int id, NewMechanism.SetMechanismActiveConditionHandler e)
    {
        _mechanisms[id].setMechanismActiveCondition -= e;
    }

    public void AttachSetMechanismFinishConditionHandler(int id, NewMechanism.SetMechanismFinishConditionHandler e)
    {
        _mechanisms[id].setMechanismFinishCondition += e;
    }

    public void DetachSetMechanismFinishConditionHandler(int id, NewMechanism.SetMechanismFinishConditionHandler e)
    {
        _mechanisms[id].setMechanismFinishCondition -= e;
    }

    public void AttachUpdateMechanismHandler(int id, NewMechanism.UpdateMechanismHandler e)
    {
        _mechanisms[id].updateMechanism += e;
    }

    public void DetachUpdateMechanismHandler(int id, NewMechanism.UpdateMechanismHandler e)
    {
        _mechanisms[id].updateMechanism -= e;
    }

    public void AttachChangeMechanismStateHandler(int id, NewMechanism.ChangeMechanismStateHandler e)
    {
        _mechanisms[id].changeMechanismState += e;
    }

    public void DetachChangeMechanismStateHandler(int id, NewMechanism.ChangeMechanismStateHandler e)
    {
        _mechanisms[id].changeMechanismState -= e;
    }

    /* For Unity Serialization */
    public void OnBeforeSerialize()
    {
        mechanismList.Clear();
        foreach (var kvp in _mechanisms)
        {
            mechanismList.Add(new NewMechanismDictListEntry(kvp.Key, kvp.Value));
        }
    }

    public void OnAfterDeserialize()
    {
        _mechanisms.Clear();
        foreach (var entry in mechanismList)
        {
            // A duplicate key in mechanismList makes Dictionary.Add throw here.
            _mechanisms.Add(entry.key, entry.value);
        }
    }
}
