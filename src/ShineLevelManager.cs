/*
 * Runs a level made of key points, mechanisms and steps, with state changes chained through
 * cutscenes. UpdateLevel takes the level from inactive, through an intro cutscene, to active and
 * then finished. Key points 0 and 1 finish after their cutscenes. Key points 2 and 3 stay open
 * until both the sun and moon flags are set; that turns the key point root away from the camera
 * and then finishes both. Mechanism finish conditions come from game data, and a finished
 * mechanism also finishes every other mechanism whose condition holds at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShineLevelManager : NewLevelManager
{

    /// <summary>
    /// Id list handed to every NewMechanism this level creates.
    /// </summary>
    public List<int> mechs;
    /// <summary>
    /// Set through SetSunFlag and SetMoonFlag; when both are true, the closing rotation starts.
    /// </summary>
    public bool sunFlag, moonFlag;

    /// <summary>
    /// Looping level sound; fetched from this object on first use if it is not assigned.
    /// </summary>
    public AudioSource audioSrc;

    #region function
    protected override void InitLevelKeyPoints()
    {
        base.InitLevelKeyPoints();
    }

    protected override void InitLevelMechanmisms()
    {
        // Cleared first so that the manager holds the mechanisms built below.
        NewMechanismManager.instance.Clear();
        foreach (var mechId in levelMechanisms)
        {
            // Each mechanism calls back into this manager's overrides through the four delegates
            // wired below.
            NewMechanism mechanism = new NewMechanism(mechId, 1, null, null, mechs);
            mechanism.setMechanismActiveCondition += SetMechanismActiveCondition;
            mechanism.setMechanismFinishCondition += SetMechanismFinishCondition;
            mechanism.updateMechanism += UpdateMechanism;
            mechanism.changeMechanismState += ChangeMechanismState;
            NewMechanismManager.instance.AddMechanism(mechanism);
        }
    }

    protected override void InitLevelSteps()
    {
        base.InitLevelSteps();
    }

    public override void ChangeMechanismState(int id)
    {
        var mech = NewMechanismManager.instance.GetMechanism(id);
        // The other mechanisms' conditions are checked inside the callback, so their state after
        // the cutscene is what counts.
        if (mech.mechanismFinishCond.CheckCondition())
        {
            NewGameManager.PlayCutsceneAndGetResponse("ScreenCutscene", "Intro", () =>
             {
                 mech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                 foreach (var mechId in levelMechanisms)
                 {
                     if (mechId == id)
                     {
                         continue;
                     }
                     var mech1 = NewMechanismManager.instance.GetMechanism(mechId);
                     if (mech1.mechanismFinishCond.CheckCondition())
                     {
                         mech1.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                     }
                 }
             });
        }
        else
        {
            // On failure every mechanism of the level goes back to active, whatever its current
            // state, including any already finished.
            foreach (var mechId in levelMechanisms)
            {
                var mech1 = NewMechanismManager.instance.GetMechanism(mechId);
                mech1.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
            }
        }
    }

    public override void FinishKeyPoint(int id)
    {
        var keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
        if (keyPoint.keyPointFinishCond.CheckCondition())
        {
            // Marked running while its cutscenes play; an id whose index is not 0 to 3 is left in
            // this state.
            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
            var index = levelKeyPoints.IndexOf(id);
            if (index == 0)
            {
                // Stops the idle loop started by PlayHeroineLandCutscene, then chains two
                // cutscenes before starting the next idle loop, which index 1 stops in turn.
                NewGameManager.StopCutscene("HeroinePuzzledCutscene1");
                NewGameManager.PlayCutsceneAndGetResponse("BridgeCutscene", "Intro", () =>
                {
                    NewGameManager.PlayCutsceneAndGetResponse("HeroineCutscene", "Intro", () =>
                    {
                        NewGameManager.PlayCutscene("HeroinePuzzledCutscene2", "Intro");
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                    });
                });
            }
            else if (index == 1)
            {
                NewGameManager.StopCutscene("HeroinePuzzledCutscene2");
                NewGameManager.PlayCutsceneAndGetResponse("LanternCutscene", "Intro", () =>
                {
                    NewGameManager.PlayCutscene("HeroinePuzzledCutscene3", "Intro");
                    keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                });
            }
            else if (index == 2)
            {
                // The sun and moon key points return to active after their cutscene unless
                // RotateRoundYCoroutine has already finished them, which happens once both flags
                // are set.
                NewGameManager.PlayCutsceneAndGetResponse("SunActivateCutscene", "Intro", () =>
                {
                    if (keyPoint.keyPointState != NewKeyPoint.KeyPointState.KEYPOINT_FINISH)
                    {
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                    }
                });
            }
            else if (index == 3)
            {
                NewGameManager.PlayCutsceneAndGetResponse("MoonActivateCutscene", "Intro", () =>
                {
                    if (keyPoint.keyPointState != NewKeyPoint.KeyPointState.KEYPOINT_FINISH)
                    {
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                    }
                });
            }
        }
    }

    public override void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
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
        // Builds the finish condition from data: each row of finishState is paired, position by
        // position, with the ids in finishMechanismId. For ids [11, 12] and rows [[1, 0], [0, 1]],
        // the result is two dictionaries, {11: 1, 12: 0} and {11: 0, 12: 1}. Each row needs at
        // least as many entries as there are ids, and the ids must be distinct because
        // Dictionary.Add throws on a repeated key.
        var mechanismIdList = GameData.Mechanism_Data.GetData(id).finishMechanismId;
        var mechState2DList = GameData.Mechanism_Data.GetData(id).finishState;
        var mech = NewMechanismManager.instance.GetMechanism(id);
        var cond = new NewGameCondition();
        cond.condState = NewGameCondition.Condition.COND_NONE;
        // Without an id list the condition stays COND_NONE, with no mechanism states attached.
        if (mechanismIdList != null)
        {
            cond.condState |= NewGameCondition.Condition.COND_INDEX_MECH;
            var indexMech = new List<Dictionary<int, int>>();
            for (int i = 0; i < mechState2DList.Count; i++)
            {
                var mechState1DList = mechState2DList[i];
                var dict = new Dictionary<int, int>();
                for (int j = 0; j < mechanismIdList.Count; j++)
                {
                    dict.Add(mechanismIdList[j], mechState1DList[j]);
                }
                indexMech.Add(dict);
            }
            cond.condIndexMechanisms = indexMech;
        }
        mech.mechanismFinishCond = cond;
    }

    public override void SetMechanismObjects(int id)
    {
        base.SetMechanismObjects(id);
    }

    public override void SetStepActiveCondition(int id)
    {
        var cond = new NewGameCondition();
        // Every step needs the level to be active; each later step also needs one earlier step to
        // be finished.
        cond.condState = NewGameCondition.Condition.COND_LEVEL;
        var dict = new Dictionary<int, LevelState>();
        dict.Add(levelId, LevelState.LEVEL_ACTIVE);
        cond.condLevel = dict;

        var index = levelSteps.IndexOf(id);
        if (index != 0)
        {
            cond.condState |= NewGameCondition.Condition.COND_STEP;
            var dict2 = new Dictionary<int, NewStep.StepState>();
            // Step 4 waits on step 2 rather than step 3, so steps 3 and 4 both depend only on step
            // 2 finishing.
            if (index == 4)
            {
                dict2.Add(levelSteps[index - 2], NewStep.StepState.STEP_FINISH);
            }
            else
            {
                dict2.Add(levelSteps[index - 1], NewStep.StepState.STEP_FINISH);
            }

            cond.condStep = dict2;
        }
        NewStepManager.instance.GetStep(id).stepActiveCond = cond;
    }

    public override void SetStepFinishCondition(int id)
    {
        base.SetStepFinishCondition(id);
    }

    public override void UpdateKeyPoint(int id)
    {
        base.UpdateKeyPoint(id);
    }

    public override void UpdateLevel()
    {
        // LEVEL_PERFORM has no case: the level stays there while the intro cutscene plays, until
        // the cutscene's callback sets LEVEL_ACTIVE.
        switch (levelState)
        {
            case NewLevelManager.LevelState.LEVEL_INACTIVE:
                {
                    if (levelActiveCond.CheckCondition())
                    {
                        UnisdkManager.Instance.SendPlayerEnterLevel(levelId);
                        // The state leaves INACTIVE before the cutscene starts, so this branch
                        // does not run again on later updates.
                        SetLevelState(NewLevelManager.LevelState.LEVEL_PERFORM);
                        PlaySE();
                        PlayHeroineLandCutscene();
                    }
                }
                break;
            case NewLevelManager.LevelState.LEVEL_ACTIVE:
                {
                    if (levelFinishCond.CheckCondition())
                    {
                        SetLevelState(NewLevelManager.LevelState.LEVEL_FINISH);
                        // Both Chinese variants get the Chinese end subtitle UI; every other
                        // language gets the foreign one.
                        var languageStr = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
                        if (languageStr == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || languageStr == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
                        {
                            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE, null);
                        }
                        else
                        {
                            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN, null);
                        }

                        // Unsubscribing stops this manager from reacting to later scene loads once
                        // the level is finished.
                        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
                    }
                }
                break;
            case NewLevelManager.LevelState.LEVEL_FINISH:
                {

                }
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

    public void SetSunFlag(bool val)
    {
        sunFlag = val;
        AfterSetFlag();
    }

    public void SetMoonFlag(bool val)
    {
        moonFlag = val;
        AfterSetFlag();
    }

    public void PlaySE()
    {
        if (audioSrc == null)
        {
            audioSrc = GetComponent<AudioSource>();
        }
        // Volume is not set here, so playback uses whatever volume the source currently has.
        audioSrc.loop = true;
        audioSrc.Play();
    }

    public void FadeSE(float time)
    {
        if (audioSrc == null)
        {
            audioSrc = GetComponent<AudioSource>();
        }
        StartCoroutine(FadeSECoroutine(time));
    }
    #endregion

    #region coroutine
    IEnumerator FadeSECoroutine(float time)
    {
        float timer = 0;
        // The fade runs from volume 1 to 0 whatever the starting volume was: with time 2 the speed
        // is 0.5 per second, so after one second the volume is 0.5. Lerp clamps its factor at 1,
        // which drives the volume to exactly 0 and ends the loop. A source that is not playing is
        // simply set to 0.
        float speed = 1 / time;
        if (audioSrc.isPlaying)
        {
            while (audioSrc.volume > 0)
            {
                audioSrc.volume = Mathf.Lerp(1, 0, timer);
                timer += speed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            audioSrc.Stop();
        }
        audioSrc.volume = 0;
    }
    #endregion

    void AfterSetFlag()
    {
        // This runs each time a flag is set while both are true. It closes the sun and moon
        // cutscenes and the collect UI before the turn.
        if (sunFlag && moonFlag)
        {
            NewGameManager.StopCutscene("HeroinePuzzledCutscene3");
            NewGameManager.PauseCutscene("SunActivateCutscene");
            NewGameManager.PauseCutscene("MoonActivateCutscene");
            NewGameManager.DestroyUI();
            NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
            RotateRoundY();
        }
    }

    void RotateRoundY()
    {
        // Turns the parent of the key point root about y so that its forward axis ends up pointing
        // horizontally away from the camera.
        var targetObj = levelKeyPointRoot.transform.parent;
        var v = NewGameManager.instance.cameraTransform.position - targetObj.position;
        v.y = 0;
        var angles = Quaternion.LookRotation(v, Vector3.up).eulerAngles;
        var targetAngle = angles.y;
        var yRotation = 180;
        // Both euler angles lie between 0 and 360, so the raw difference lies between -540 and
        // 180. One 360 correction brings it into -180 to 180, the shorter turn. Example: target 10
        // and current 200 give 10 - 200 - 180 = -370, corrected to -10.
        var deltaAngle = targetAngle - targetObj.rotation.eulerAngles.y - yRotation;
        if (deltaAngle > 180)
        {
            deltaAngle -= 360;
        }
        else if (deltaAngle < -180)
        {
            deltaAngle += 360;
        }
        Debug.Log("############ target angle:" + targetAngle);
        Debug.Log("############ delta angle:" + deltaAngle);
        StartCoroutine(RotateRoundYCoroutine(targetObj, deltaAngle, 3));
    }

    IEnumerator RotateRoundYCoroutine(Transform transform, float angle, float time)
    {
        // Sliding stays off during the turn; OnDestroy turns it back on if the object is destroyed
        // mid-turn.
        SceneLoader.Instance.EnableSlide = false;
        // The turn runs at a constant angle/time degrees per second and ends after time seconds;
        // the last frame can overshoot the angle by up to one frame's step.
        Vector3 rotation = new Vector3(0, angle / time, 0);
        float passTime = 0;
        while (passTime <= time)
        {
            transform.Rotate(rotation * Time.deltaTime);
            passTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        SceneLoader.Instance.EnableSlide = true;

        NewGameManager.PlayCutsceneAndGetResponse("ClearCutscene", "Intro", () =>
        {
            // Finishing key points 2 and 3 here is what stops the sun and moon callbacks in
            // FinishKeyPoint from returning them to active.
            NewKeyPointManager.instance.GetKeyPoint(levelKeyPoints[2]).keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
            NewKeyPointManager.instance.GetKeyPoint(levelKeyPoints[3]).keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
        });
    }

    void PlayHeroineLandCutscene()
    {
        NewGameManager.PlayCutsceneAndGetResponse("HeroineLandCutscene", "Intro", () =>
        {
            // The level becomes active only when the landing cutscene reports back; the collect UI
            // and items appear at the same moment.
            SetLevelState(NewLevelManager.LevelState.LEVEL_ACTIVE);
            NewGameManager.InstantiateUI();
            NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON, null);
            foreach (var collectId in levelCollectItems)
            {
                CollectManager.instance.SetItemActive(collectId, true);
            }
            // Idle loop that FinishKeyPoint stops when key point 0 finishes.
            NewGameManager.PlayCutscene("HeroinePuzzledCutscene1", "Intro");
        });
    }

    private void OnDestroy()
    {
        SceneLoader.Instance.EnableSlide = true;
    }
}
