/*
 * Keeps one persistent registry of key points keyed by id and drives them: AddKeyPoint registers a
 * point and runs its three set-up delegates, Update runs each point's updateKeyPoint and then
 * recomputes its progress every frame, and GetCurMaxKeyProgress reports the leading point.
 * Handlers are attached and detached per id, and the dictionary is mirrored into keyPointList so
 * Unity can serialize it. NewGameManager.ExitGame empties it through Clear.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewKeyPointManager : MonoBehaviour, ISerializationCallbackReceiver
{
    [System.Serializable]
    public class NewKeyPointDictListEntry : DictListEntry<int, NewKeyPoint>
    {
        public NewKeyPointDictListEntry(int k, NewKeyPoint v) : base(k, v) { }
    }

    /// <summary>
    /// Serialized copy of _keypoints, rebuilt before each serialization and read back into the
    /// dictionary afterwards; it must not be null.
    /// </summary>
    public List<NewKeyPointDictListEntry> keyPointList;
    private static NewKeyPointManager _instance;
    public static NewKeyPointManager instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(this.gameObject); //破坏此对象
            return;
        }//如果当前Inst不是当前对象，证明有单例类型的对象，当前对象是多余的，则销毁

        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    //保存关键点
    private Dictionary<int, NewKeyPoint> _keypoints = new Dictionary<int, NewKeyPoint>();

    private void Start()
    {
        // Runs the set-up delegates again for points already present when the component starts.
        foreach (var kvp in _keypoints)
        {
            kvp.Value.setKeyPointActiveCondition.Invoke(kvp.Key);
            kvp.Value.setKeyPointFinishCondition.Invoke(kvp.Key);
            kvp.Value.setKeyPointObjects.Invoke(kvp.Key);
        }
    }

    private void Update()
    {
        foreach (var kvp in _keypoints)
        {
            // The handler runs before the progress update, so the score reflects any state change
            // it makes this frame; neither may add or remove key points during this loop.
            kvp.Value.updateKeyPoint.Invoke(kvp.Key);
            kvp.Value.UpdateKeyPointProgress();
        }
    }

    private void OnValidate()
    {
        foreach (var kvp in _keypoints)
        {
            if (kvp.Value.debugClick)
            {
                kvp.Value.debugClick = false;
                // Only active points are finished; the flag is cleared either way.
                if (kvp.Value.keyPointState == NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE)
                {
                    kvp.Value.finishKeyPoint.Invoke(kvp.Key);
                }
            }
        }
    }

    public void Clear()
    {
        _keypoints.Clear();
    }

    public void AddKeyPoint(NewKeyPoint keyPoint)
    {
        // The point is registered before its set-ups run; at the first null set-up delegate a
        // message box appears and the remaining set-ups are skipped, but the point stays
        // registered.
        _keypoints.Add(keyPoint.keyPointId, keyPoint);
        if (keyPoint.setKeyPointActiveCondition == null)
        {
            NewGameManager.ShowMessageBox("KeyPoint.setKeyPointActiveCondition is null!");
            return;
        }
        keyPoint.setKeyPointActiveCondition.Invoke(keyPoint.keyPointId);
        if (keyPoint.setKeyPointFinishCondition == null)
        {
            NewGameManager.ShowMessageBox("KeyPoint.setKeyPointFinishCondition is null!");
            return;
        }
        keyPoint.setKeyPointFinishCondition.Invoke(keyPoint.keyPointId);
        if (keyPoint.setKeyPointObjects == null)
        {
            NewGameManager.ShowMessageBox("KeyPoint.setKeyPointObjects is null!");
            return;
        }
        keyPoint.setKeyPointObjects.Invoke(keyPoint.keyPointId);
    }

    public NewKeyPoint GetKeyPoint(int id)
    {
        // Unknown ids throw KeyNotFoundException here and in every per-id method below.
        return _keypoints[id];
    }

    public float GetCurMaxKeyProgress(out int id)
    {
        // Starting at 0 with id -1 and comparing strictly, the result is 0 and -1 when no point is
        // above 0, and ties keep the first in enumeration order; progress 0.3, 0.7 and -1 returns
        // 0.7 with the second point's id.
        float maxProgress = 0f;
        id = -1;
        foreach (var kvp in _keypoints)
        {
            if (maxProgress < kvp.Value.keyPointProgress)
            {
                id = kvp.Key;
                maxProgress = kvp.Value.keyPointProgress;
            }
        }
        return maxProgress;
    }

    public float GetKeyProgress(int id)
    {
        return _keypoints[id].keyPointProgress;
    }

    public void FinishKeyPoint(int id)
    {
        _keypoints[id].finishKeyPoint.Invoke(id);
    }

    public void AttachSetKeyPointActiveConditionHandler(int id, NewKeyPoint.SetKeyPointActiveConditionHandler e)
    {
        // Attach and detach combine delegates: a handler attached twice runs twice, and each
        // detach removes one copy.
        _keypoints[id].setKeyPointActiveCondition += e;
    }

    public void DetachSetKeyPointActiveConditionHandler(int id, NewKeyPoint.SetKeyPointActiveConditionHandler e)
    {
        _keypoints[id].setKeyPointActiveCondition -= e;
    }

    public void AttachSetKeyPointFinishConditionHandler(int id, NewKeyPoint.SetKeyPointFinishConditionHandler e)
    {
        _keypoints[id].setKeyPointFinishCondition += e;
    }

    public void DetachSetKeyPointFinishConditionHandler(int id, NewKeyPoint.SetKeyPointFinishConditionHandler e)
    {
        _keypoints[id].setKeyPointFinishCondition -= e;
    }

    public void AttachSetKeyPointObjectsHandler(int id, NewKeyPoint.SetKeyPointObjectsHandler e)
    {
        _keypoints[id].setKeyPointObjects += e;
    }

    public void DetachSetKeyPointObjectsHandler(int id, NewKeyPoint.SetKeyPointObjectsHandler e)
    {
        _keypoints[id].setKeyPointObjects -= e;
    }

    public void AttachUpdateKeyPointHandler(int id, NewKeyPoint.UpdateKeyPointHandler e)
    {
        _keypoints[id].updateKeyPoint += e;
    }

    public void DetachUpdateKeyPointHandler(int id, NewKeyPoint.UpdateKeyPointHandler e)
    {
        _keypoints[id].updateKeyPoint -= e;
    }

    public void AttachFinishKeyPointHandler(int id, NewKeyPoint.FinishKeyPointHandler e)
    {
        _keypoints[id].finishKeyPoint += e;
    }

    public void DetachFinishKeyPointHandler(int id, NewKeyPoint.FinishKeyPointHandler e)
    {
        _keypoints[id].finishKeyPoint -= e;
    }

    #region Serialization Implementation

    public void OnBeforeSerialize()
    {
        // Rebuilt from scratch each time so removed points do not linger in the list.
        keyPointList.Clear();
        foreach (KeyValuePair<int, NewKeyPoint> kvp in _keypoints)
        {
            keyPointList.Add(new NewKeyPointDictListEntry(kvp.Key, kvp.Value));
        }
    }

    public void OnAfterDeserialize()
    {
        _keypoints.Clear();
        foreach (NewKeyPointDictListEntry entry in keyPointList)
        {
            _keypoints.Add(entry.key, entry.value);
        }
    }

    #endregion
}
