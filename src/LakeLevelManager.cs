/*
 * Runs a lake level whose keypoints, mechanisms and level state advance through cutscene callbacks
 * and through public methods. The fourth keypoint follows flag, toggled by EnableFlag and
 * DisableFlag, instead of its active condition, and is finished only by StopCarpCutscene. The
 * third keypoint, once running or finished, makes every active or running mechanism finish. On
 * each call, UpdateLevel samples camera speed to set the swimming sound's volume. It also fades
 * the environment sound in when the level activates and out after the closing ship cutscene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LakeLevelManager : NewLevelManager{
    /// <summary>
    /// Read only by UpdateKeyPoint for the fourth keypoint, and written by EnableFlag and
    /// DisableFlag.
    /// </summary>
    public bool flag;
    /// <summary>
    /// Hidden all at once when StopCarpCutscene ends the carp sequence.
    /// </summary>
    public List<GameObject> flagObjs;
    /// <summary>
    /// minSpeed and maxSpeed map camera speed to swimming volume: at or below minSpeed gives
    /// silence, and at or above maxSpeed gives full volume.
    /// </summary>
    public float minSpeed;
    public float maxSpeed;
    /// <summary>
    /// Length in seconds of one speed-sampling window. A value of exactly zero turns sampling off.
    /// </summary>
    public float sampleTime;
    /// <summary>
    /// Time collected in the current window, set back to zero each time a window ends.
    /// </summary>
    public float sampleTimer;
    /// <summary>
    /// Camera position at the start of the current window.
    /// </summary>
    public Vector3 samplePos;
    public AudioSource swimmingAudio;
    public AudioSource environmentAudio;

    //Level Init Function

    protected override void InitLevelKeyPoints()
    {
        base.InitLevelKeyPoints();
    }

    protected override void InitLevelMechanmisms()
    {
        base.InitLevelMechanmisms();
    }

    protected override void InitLevelSteps()
    {
        base.InitLevelSteps();
    }

    //Mono Function

    //Logical Function

    public override void ChangeMechanismState(int id)
    {
    }

    /// <summary>
    /// A keypoint moves to KEYPOINT_RUNNING as soon as its finish condition holds. The first two
    /// keypoints in levelKeyPoints reach KEYPOINT_FINISH only when their cutscenes report back. The
    /// third and fourth stay RUNNING here: UpdateMechanism waits on the third's state, and
    /// StopCarpCutscene finishes the fourth.
    /// </summary>
    public override void FinishKeyPoint(int id)
    {
        NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
        if (keyPoint.keyPointFinishCond.CheckCondition())
        {
            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_RUNNING;
            switch (levelKeyPoints.IndexOf(id))
            {
                case 0:
                    NewGameManager.PlayCutsceneAndGetResponse("MastFinishCutscene", "Intro", delegate
                    {
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                    });
                    break;
                case 1:
                    NewGameManager.PlayCutsceneAndGetResponse("RoofChipFinishCutscene", "Intro", delegate
                    {
                        keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
                    });
                    break;
                case 2:
                    //as carp changes the control state it may lead to 
                    //collectable area changes, so doesn't unload the collect scene ui here
                    break;
                case 3:
                    break;
            }
        }
    }

    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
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
        base.SetMechanismFinishCondition(id);
    }

    public override void SetMechanismObjects(int id)
    {
        base.SetMechanismObjects(id);
    }

    public override void SetStepActiveCondition(int id)
    {
        base.SetStepActiveCondition(id);
    }

    public override void SetStepFinishCondition(int id)
    {
        
        base.SetStepFinishCondition(id);
    }

    public override void UpdateKeyPoint(int id)
    {
        // The fourth keypoint in levelKeyPoints follows flag rather than its active condition; all
        // others follow their condition. In both branches only INACTIVE and ACTIVE swap, so a
        // keypoint already RUNNING or FINISH is never moved back by this method.
        if (levelKeyPoints.IndexOf(id) == 3) 
        {
            NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
            switch (keyPoint.keyPointState)
            {
                case NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE:
                    {
                        if (flag)
                        {
                            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                        }
                        break;
                    }
                case NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE:
                    {
                        if (!flag)
                        {
                            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE;
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        else
        {
            NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(id);
            switch (keyPoint.keyPointState)
            {
                case NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE:
                    {
                        if (keyPoint.keyPointActiveCond.CheckCondition())
                        {
                            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE;
                        }
                        break;
                    }
                case NewKeyPoint.KeyPointState.KEYPOINT_ACTIVE:
                    {
                        // Activation is not latched: an active keypoint drops back to inactive as
                        // soon as its condition stops holding.
                        if (!keyPoint.keyPointActiveCond.CheckCondition())
                        {
                            keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_INACTIVE;
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }

    public override void UpdateLevel()
    {
        // Sampling runs before the switch on every call, whatever the level state, including
        // LEVEL_FINISH.
        SampleVolume();
        switch (levelState)
        {
            case NewLevelManager.LevelState.LEVEL_INACTIVE:
                {
                    if (levelActiveCond.CheckCondition())
                    {
                        UnisdkManager.Instance.SendPlayerEnterLevel(levelId);
                        // The level goes straight to LEVEL_ACTIVE, and the carp cutscene is
                        // started without a callback, so nothing waits for it.
                        SetLevelState(NewLevelManager.LevelState.LEVEL_ACTIVE);
                        //ex ui should appear before cutscene
                        //might be called in the world ui later on, but level manager is better to process ui event
                        NewGameManager.InstantiateUI();
                        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON, null);
                        foreach (int itemId in levelCollectItems)
                        {
                            CollectManager.instance.SetItemActive(itemId, true);
                        }
                        PlayCarpCutscene();

                        // The environment sound fades in from silence over 0.5 seconds.
                        StartCoroutine(PlaySECoroutine(0.5f));
                    }
                    break;
                }
            case NewLevelManager.LevelState.LEVEL_ACTIVE:
                {
                    if (levelFinishCond.CheckCondition())
                    {
                        // LEVEL_PERFORM is set first and has no case, so later updates skip this
                        // branch while the ship cutscene plays instead of restarting it.
                        SetLevelState(NewLevelManager.LevelState.LEVEL_PERFORM);
                        foreach (int itemId in levelCollectItems)
                        {
                            CollectManager.instance.SetItemActive(itemId, false);
                        }
                        NewGameManager.DestroyUI();
                        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
                        NewGameManager.PlayCutsceneAndGetResponse("ship_Cutscene", "Intro", () => {
                            var language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
                            if (language == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || language == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
                            {
                                NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE, null);
                            }
                            else
                            {
                                NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN, null);
                            }
                            // Only after the ship cutscene reports back does the environment sound
                            // fade out over 0.5 seconds, the scene-loaded handler get detached and
                            // the level get marked finished.
                            StartCoroutine(StopSECoroutine(0.5f));
                            SceneManager.sceneLoaded -= OnSceneLoaded;
                            SetLevelState(NewLevelManager.LevelState.LEVEL_FINISH);
                        });
                    }
                    break;
                }
            case NewLevelManager.LevelState.LEVEL_FINISH:
                {
                    break;
                }

        }
    }

    public override void UpdateMechanism(int id)
    {
        NewMechanism mech = NewMechanismManager.instance.GetMechanism(id);
        switch (mech.mechanismState)
        {
            case NewMechanism.MechanismState.MECH_INACTIVE:
                {
                    if (mech.mechanismActiveCond.CheckCondition())
                    {
                        mech.mechanismState = NewMechanism.MechanismState.MECH_ACTIVE;
                    }
                    break;
                }
            case NewMechanism.MechanismState.MECH_ACTIVE:
            case NewMechanism.MechanismState.MECH_RUNNING:
                {
                    // Every active or running mechanism finishes once the third keypoint is
                    // RUNNING or FINISH, so all of them end together on that keypoint rather than
                    // on their own finish conditions. Mechanisms in any other state return
                    // unchanged.
                    NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(levelKeyPoints[2]);
                    if (keyPoint.keyPointState == NewKeyPoint.KeyPointState.KEYPOINT_RUNNING || keyPoint.keyPointState == NewKeyPoint.KeyPointState.KEYPOINT_FINISH)
                    {
                        mech.mechanismState = NewMechanism.MechanismState.MECH_FINISH;
                    }
                    break;
                }
            default:
                {
                    return;
                }
        }
    }

    public override void UpdateStep(int id)
    {
       
        base.UpdateStep(id);
    }

    //--------------------------------------------
    /// SPECIAL FUNCTION

    public void EnableFlag(){
        flag = true;
        Debug.Log("EnableFlag");
    }
    public void DisableFlag(){
        flag = false;
        Debug.Log("DisableFlag");
    }

    public void StopCarpCutscene()
    {
        Debug.Log("StopCarpCutscene");
        // This acts only when the fourth keypoint is RUNNING, which FinishKeyPoint sets when that
        // keypoint's finish condition holds. In any other state the call does nothing.
        NewKeyPoint keyPoint = NewKeyPointManager.instance.GetKeyPoint(levelKeyPoints[3]);
        if (keyPoint.keyPointState == NewKeyPoint.KeyPointState.KEYPOINT_RUNNING){
            // The carp cutscene started at level activation is stopped and the flag objects are
            // hidden. The keypoint reaches KEYPOINT_FINISH only when the closing cutscene reports
            // back.
            NewGameManager.StopCutscene("carp_Cutscene");
            foreach (GameObject flagObj in flagObjs)
            {
                flagObj.SetActive(false);
            }
            NewGameManager.PlayCutsceneAndGetResponse("CarpCircleFinishCutscene", "Intro", () =>
            {
                keyPoint.keyPointState = NewKeyPoint.KeyPointState.KEYPOINT_FINISH;
            });
        }
    }

    //------------------------------------------------
    // sound

    private void SampleVolume()
    {
        // A zero window returns before anything runs, which also keeps the division by sampleTime
        // below from happening.
        if(sampleTime == 0.0f)
        {
            return;
        }
        // A timer of exactly zero marks the start of a window; the swimming sound starts from
        // silence at the first one and then plays on.
        if(sampleTimer == 0.0f && !swimmingAudio.isPlaying)
        {
            // At a window start with the swimming sound stopped, the camera position is captured
            // and the sound is started at volume zero. It then only gets louder through
            // SetSEVolume. If the sound stops, it restarts from silence at the next window start.
            samplePos = NewGameManager.instance.cameraTransform.position;
            swimmingAudio.volume = 0.0f;
            swimmingAudio.Play();
        }
        sampleTimer += Time.deltaTime;
        if(sampleTimer >= sampleTime)
        {
            var curPos = NewGameManager.instance.cameraTransform.position;
            // Speed is the distance moved per second over the window. For example, with sampleTime
            // 0.5 and 2 units moved, speed is 4; with minSpeed 1 and maxSpeed 5, the target volume
            // is (4 - 1) / 4 = 0.75.
            float speed = Vector3.Distance(samplePos, curPos) / sampleTime;
            float dst = Mathf.Clamp01((speed - minSpeed) / (maxSpeed - minSpeed));
            // The fade lasts one window, so each volume change is spread across the next window.
            StartCoroutine(SetSEVolume(dst, sampleTime));
            // Reset to zero so the next update starts a new window.
            sampleTimer = 0.0f;
            // The next window measures from where this one ended. Any time past sampleTime is
            // dropped rather than carried over.
            samplePos = curPos;
        }
    }

    private IEnumerator SetSEVolume(float dst, float time)
    {
        float timer = 0.0f;
        // timer runs from 0 to 1 over time seconds, despite the name; the volume is set to dst at
        // the end.
        float speed = 1.0f / time;
        // The starting volume is read once. If the sound is not playing, the loop is skipped and
        // the volume jumps straight to dst.
        float src = swimmingAudio.volume;
        if (swimmingAudio.isPlaying)
        {
            while (timer < 1.0f)
            {
                swimmingAudio.volume = Mathf.Lerp(src, dst, timer);
                // Progress rises by speed times frame time, once per frame. For example, time 0.5
                // gives speed 2, so the fade takes about half a second.
                timer += speed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        // The loop's last step used progress below 1, so this assignment makes the volume land
        // exactly on dst.
        swimmingAudio.volume = dst;
    }

    private IEnumerator PlaySECoroutine(float time)
    {
        // The sound is set to loop and started from volume zero before the fade begins.
        environmentAudio.loop = true;
        environmentAudio.volume = 0.0f;
        environmentAudio.Play();
        float timer = 0.0f;
        float speed = 1.0f / time;
        if (environmentAudio.isPlaying)
        {
            // Mathf.Lerp clamps its progress value, so the volume reaches 1 exactly when progress
            // reaches 1, and the loop ends there.
            while (environmentAudio.volume < 1.0f)
            {
                environmentAudio.volume = Mathf.Lerp(0.0f, 1.0f, timer);
                timer += speed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        // If the sound is not playing after Play, the fade is skipped but the volume is still set
        // to full.
        environmentAudio.volume = 1.0f;
    }

    private IEnumerator StopSECoroutine(float time)
    {
        float timer = 0.0f;
        float speed = 1.0f / time;
        if (environmentAudio.isPlaying)
        {
            while (environmentAudio.volume > 0.0f)
            {
                // The fade always starts from 1, not from the current volume, so a fade-in that
                // had not finished jumps up first.
                environmentAudio.volume = Mathf.Lerp(1.0f, 0.0f, timer);
                timer += speed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // The sound is stopped only after the volume reaches zero. If it was not playing, the
            // volume is simply set to zero.
            environmentAudio.Stop();
        }
        environmentAudio.volume = 0.0f;
    }

    //---------------------------------------------------
    // special cutscene

    private void PlayCarpCutscene(){
        // Started without a callback, so it runs until StopCarpCutscene stops it.
        NewGameManager.PlayCutscene("carp_Cutscene", "Intro");
    }

}
