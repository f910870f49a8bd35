using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

/// <summary>
/// Home level: the finishing cutscene is started here, but the level is only marked finished when
/// PlayCutsceneEvent runs.
/// </summary>
public class HomeLevelManager : NewLevelManager {

   
    //Level Init Function

    //Mono Function

    //Logical Function


    public override void UpdateLevel()
    {
        switch (levelState)
        {
            case NewLevelManager.LevelState.LEVEL_INACTIVE:
                {
                    if (levelActiveCond.CheckCondition())
                    {
                        UnisdkManager.Instance.SendPlayerEnterLevel(levelId);
                        SetLevelState(NewLevelManager.LevelState.LEVEL_ACTIVE);
                        //ex ui should appear before cutscene
                        //might be called in the world ui later on, but level manager is better to process ui event
                        NewGameManager.InstantiateUI();
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON, null);
                        foreach (int itemId in levelCollectItems)
                        {
                            CollectManager.instance.SetItemActive(itemId, true);
                        }
                    }
                    break;
                }
            case NewLevelManager.LevelState.LEVEL_ACTIVE:
                {
                    if (levelFinishCond.CheckCondition())
                    {
                        // LEVEL_PERFORM has no case below, so the cutscene starts once and the
                        // level waits until PlayCutsceneEvent sets LEVEL_FINISH.
                        NewGameManager.PlayCutscene("MasterCutscene", "Intro");
                        SetLevelState(NewLevelManager.LevelState.LEVEL_PERFORM);
                    }
        
                    break;
                }
            case NewLevelManager.LevelState.LEVEL_FINISH:
                {
                    break;
                }
       
        }
    }

    /// <summary>
    /// Public so it can be called from outside this class; it needs a scene object named
    /// "NewStaffUI" with a Canvas and an Animator.
    /// </summary>
    public void PlayCutsceneEvent()
    {
        NewGameManager.DestroyUI();
        GameObject staffUI = GameObject.Find("NewStaffUI");
        staffUI.GetComponent<Canvas>().enabled = true;
        Animator animator = staffUI.GetComponent<Animator>();
        animator.Play("StaffPanelAppear");
        // LEVEL_FINISH marks the level done once its cutscene has played.
        SetLevelState(NewLevelManager.LevelState.LEVEL_FINISH);
        SceneManager.sceneLoaded -= OnSceneLoaded;
        
    }

}
