using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The AR session as the game uses it (ArInstance.Inst): ArInstance passes on its messages, and
/// MiniAncor, LevelSelectManager and ARManager reach the planes and the tracking state.
/// </summary>
public interface IAr
{
    void Start();
    void Update();
    void OnDestroy();
    void OnPreRender();

    void RegisterPlanePrefab(GameObject obj);
    void ResetAnchor(GameObject obj);
    void HideAnchorPlane();
    int AnchorCount();
    void GetPlanePrefabList(out List<GameObject> planeList);

    void ResetAR();
    bool IsTrackingLimit();
}
