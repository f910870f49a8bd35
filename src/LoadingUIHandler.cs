/*
 * Plays the LoadingCS cutscene from Intro when shown. Hiding stops the cutscene and destroys the
 * whole GameObject, so the handler is not reused after it is hidden.
 */
using UnityEngine;

/// <summary>
/// 游戏加载UI Handler
/// 播放Loading动画CS
/// </summary>
public class LoadingUIHandler : BaseUIHandler
{

    protected override void InitUI()
    {
    }

    public override void InitData(NewUIManager.UIConfig data)
    {
    }

    public override void ShowUI()
    {
        NewGameManager.PlayCutscene("LoadingCS", "Intro");
    }

    /// <summary>
    /// 关闭CS
    /// </summary>
    public override void HideUI()
    {
        NewGameManager.StopCutscene("LoadingCS");
        DestroyUI();
    }

    /// <summary>
    /// 销毁CS物体
    /// </summary>
    public override void DestroyUI()
    {
        Destroy(gameObject);
    }
}
