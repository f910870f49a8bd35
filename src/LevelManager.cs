/*
 * Tracks one level's puzzle state and drives its scene flow. The constructor builds step and
 * mechanism tables from per-level config rows. Camera checks turn each active step's key objects
 * into a 0–1 progress value. Steps are activated and finished against prerequisite steps and
 * mechanism states. Mechanisms advance through cutscenes whose callbacks re-check the clear
 * conditions. Mist and subtitle animations chain the loading, starting and ending states through
 * GameManager; SetKeyObjects must register the key objects in GameManager before CalEffectPercent
 * reads them.
 */
using System.Collections.Generic;
using LitJson;
using Slate;
using UnityEngine;


/// <summary>
/// Most behaviour is virtual, and several hooks (DragMechanism, ClearStep, PrepareClearStep,
/// LoseClearStep, ClearStepCallback, DragMechanismCallback) are empty here, so a subclass supplies
/// the per-level reactions.
/// </summary>
public class LevelManager
{

    // 当前关卡信息
    protected int _level; // 关卡id
    /// <summary>
    /// Built from the first config row for this level; its clearSteps and clearMechanismDict are
    /// the targets read by CheckStep() and CheckMechanism().
    /// </summary>
    protected LevelConfig _levelconfig; // 关卡通关条件
    
    // 步骤状态信息表
    // 存储本关卡内每个步骤的状态[未完成 / 未触发 / 已触发 / 已完成]，待机机关状态等
    protected Dictionary<int, StepState> _stepStates;

    // 机关状态信息表
    protected Dictionary<int, MechanismState> _mechanismStates;

    // 字幕信息表
    protected Dictionary<string, string> _levelSubtitle;
    /// <summary>
    /// Null until LoadSubtitleCreate runs, and the load Appear, Dispear and callback methods
    /// dereference it, so they must follow creation; the end manager below follows the same rule
    /// with EndSubtitleCreate.
    /// </summary>
    protected SubtitleManager _loadSubtitleManager;
    protected SubtitleManager _endSubtitleManager;

    // 日志信息表
    protected JsonData _logData;
    protected List<int> _logClearSteps;

    /// <summary>
    /// Every table is keyed by level id, and only row 0 of a level's list is used. levelInfo and
    /// subtitleInfo must contain levelId, or the indexer throws KeyNotFoundException;
    /// levelProcessInfo may lack it.
    /// </summary>
    public LevelManager(int levelId, 
    Dictionary<int, List<Dictionary<string, string>>> levelInfo,
    Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo,
    Dictionary<int, List<Dictionary<string, string>>> mechanismInfo,
    Dictionary<int, List<Dictionary<string, string>>> subtitleInfo)
    {

        _level = levelId;
        _levelconfig = new LevelConfig(levelInfo[_level][0]);

        // 初始化步骤状态表
        _stepStates = new Dictionary<int, StepState>();
        // A level without process rows keeps an empty step table, so it has no steps to activate,
        // finish or measure.
        if (levelProcessInfo.ContainsKey(_level)) {
            foreach(Dictionary<string, string> v in levelProcessInfo[_level]) {
                StepState stepstate = new StepState(v);
                // Dictionary.Add throws if two rows share a stepId.
                _stepStates.Add(stepstate.stepId, stepstate);
            }
        }

        // 初始化机关状态表
        _mechanismStates = new Dictionary<int, MechanismState>();
        // The mechanisms field is text that GameManager.LuaTableToList parses into ids. Each id
        // must have a row in mechanismInfo, and a repeated id makes Add throw.
        string mechanismsStr = levelInfo[_level][0]["mechanisms"];
        List<int> mechanismsList = new List<int>();
        GameManager.LuaTableToList(mechanismsStr, mechanismsList);
        foreach(int i in mechanismsList) {
            _mechanismStates.Add(i, new MechanismState(mechanismInfo[i][0]));
        }
        
        // 初始化字幕表
        _levelSubtitle = subtitleInfo[_level][0];

        // 初始化日志表
        _logData = new JsonData();
        _logClearSteps = new List<int>();
        // The log starts with the level id and an empty steps string.
        _logData["levelId"] = levelId;
        _logData["steps"] = string.Empty;
    }

    public int level {
        get { return _level; }
    }

    public JsonData logData {
        get { return _logData; }
    }

    // virtual function
    public virtual void onChooseMechanism(int id)
    {
        // Once every clear-mechanism target is met, further choices are ignored, so the solved
        // arrangement cannot be disturbed.
        if (CheckMechanism())
        {
            return;
        }
        ChooseMechanism(id);
    }

    public virtual void onDragMechanism(int id, int direction)
    {
        DragMechanism(id, direction);
    }

    /// <summary>
    /// Returns the highest progress over all steps and sets index to that step id. Finished steps
    /// give -1 and inactive ones 0, neither beats the starting 0, so index stays -1 when nothing
    /// has positive progress. Example: step 1 at 0.3 and step 2 at 0.7 returns 0.7 with index 2; on
    /// a tie the first step enumerated wins, because the comparison is strict.
    /// </summary>
    public virtual float onCalEffectPercent(out int index)
    {
        float n = 0.0f;
        index = -1;
        foreach (KeyValuePair<int, StepState> step in _stepStates)
        {
            float tmp = CalEffectPercent(step.Key);
            if (tmp > n) {
                n = tmp;
                index = step.Key;
            }
        }
        return n;
    }

    public virtual float onCalEffectPercent(int id)
    {
       return CalEffectPercent(id);
    }

    public virtual void onSetKeyObjects()
    {
        SetKeyObjects();
    }

    public virtual void onResetLevel()
    {
        ResetLevel();
    }

    /********************
    * check            *
    ********************/
    public virtual bool CheckMechanism()
    {
        return CheckMechanism(_levelconfig.clearMechanismDict);
    }

    /// <summary>
    /// Target values are 1-based state numbers while stateIndex is 0-based, hence the +1. For
    /// example, a target of 2 matches stateIndex 1. A mechanism still playing its cutscene (stateCd
    /// true) fails the check, an empty dictionary passes, and an id absent from the mechanism table
    /// throws.
    /// </summary>
    public virtual bool CheckMechanism(Dictionary<int, int> mechanism)
    {
        foreach (KeyValuePair<int, int> keyValue in mechanism)
        {
            int mechanismId = keyValue.Key;
            int stateIndex = keyValue.Value;
            int curIndex = _mechanismStates[mechanismId].stateIndex + 1;
            bool stateCd = _mechanismStates[mechanismId].stateCd;
            if (curIndex != stateIndex || stateCd == true)
            {
                return false;
            }
        }
        return true;
    }

    public virtual bool CheckStep()
    {
        return CheckStep(_levelconfig.clearSteps);
    }

    /// <summary>
    /// Passes only if every listed step reports isFinish. An empty list passes, and an id missing
    /// from the step table throws.
    /// </summary>
    public virtual bool CheckStep(List<int> step)
    {
        foreach (int value in step)
        {
            if (_stepStates[value].isFinish == false)
                return false;
        }
        return true;
    }
    /// <summary>
    /// Steps are checked before mechanisms, and both must hold for the level to count as cleared.
    /// </summary>
    public virtual bool CheckLevel()
    {
        // 过关条件：所有预设步骤均已完成, 且所有机关均在采用预设机关状态
        if (!CheckStep())
        {
            // 本关卡步骤未全部执行
            return false;
        }
        if (!CheckMechanism())
        {
            // 机关状态不满足条件
            return false;
        }
        return true;
    }
    /********************
    * step manager     *
    ********************/
    public virtual void ActivateStep()
    {
        // Finished steps are never reopened here. Every other step is recomputed on each call, so
        // a step that was active falls back to inactive as soon as its prerequisite steps or
        // mechanism states stop holding.
        foreach(KeyValuePair <int, StepState> step in _stepStates)
        {
            StepState ss = step.Value;
            if (ss.process == StepState.StepProcess.STEP_FINISH)
            {
                continue;
            }
            if (CheckStep(ss.preId) && CheckMechanism(ss.preMechanismDict))
            {
                 ss.process = StepState.StepProcess.STEP_ACTIVE;
            }
            else
            {
                ss.process = StepState.StepProcess.STEP_INACTIVE;
            }
        }
    }

    public virtual void FinishStep()
    {
        foreach(KeyValuePair <int, StepState> step in _stepStates)
        {
            FinishStep(step.Key);
        }
    }

    /// <summary>
    /// Only an active step finishes. The ClearStep hook runs first, then the listed clear steps are
    /// forced finished and the reset steps inactive. Because reset runs last, an id that appears in
    /// both lists ends up inactive.
    /// </summary>
    public virtual void FinishStep(int key)
    {
        Vector3 camPosition = GameManager.instance.camPosition;
        Quaternion camRotation = GameManager.instance.camRotation;

        StepState ss = _stepStates[key];
        if (ss.process == StepState.StepProcess.STEP_ACTIVE)
        {
            // 执行本步骤并关闭本步骤触发物
            ClearStep(key);

            // 关闭类型为clear(已完成类型)的相关步骤的触发物并设为已完成状态
            List<int> clearIds = ss.stepConfig.clear;
            foreach (int clearId in clearIds)
            {
                _stepStates[clearId].process = StepState.StepProcess.STEP_FINISH;
            }
            // 类型为reset的相关步骤重置为未触发状态
            List<int> resetIds = ss.stepConfig.reset;
            foreach (int resetId in resetIds)
            {
                _stepStates[resetId].process = StepState.StepProcess.STEP_INACTIVE;
            }

        }
    }

    /// <summary>
    /// Returns -1 for a finished step, 0 for an inactive step, and otherwise a 0–1 value: the
    /// viewing-angle factor times the worst of four edge-position factors. Key objects A, B and C
    /// must already be registered by SetKeyObjects.
    /// </summary>
    public virtual float CalEffectPercent(int id)
    {
        StepState ss = _stepStates[id];

        Vector3 camPosition = GameManager.instance.camPosition;
        Quaternion camRotation = GameManager.instance.camRotation;

        float n = 0.0f;
        if (ss.process == StepState.StepProcess.STEP_FINISH)
        {
            // 进度条消失
            return -1;
        }
        if (ss.process == StepState.StepProcess.STEP_ACTIVE)
        {
            Vector3 keyPositionA = GameManager.instance.newKeyObjAs[id].transform.position;
            Vector3 keyPositionB = GameManager.instance.newKeyObjBs[id].transform.position;
            Vector3 keyPositionC = GameManager.instance.newKeyObjCs[id].transform.position;

            // Vector from key object A to the camera. Its negation is the direction the camera
            // must face, and the arccos result is converted from radians to degrees.
            Vector3 fromObjsToCam = camPosition - keyPositionA;

            // compute the angle between the camera and the object
            float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(GameManager.instance.camTransform.forward.normalized, -fromObjsToCam.normalized), -1f, 1f))
            / 6.283f * 360.0f;
            // 触发需要的角度
            float factor1 = (angle - ss.keyState.rotationRange)
             / (ss.keyState.rotationTrigger - ss.keyState.rotationRange);
            factor1 = 1 - Mathf.Clamp01(factor1);
            if (factor1 == 0)
            {
                // 视角不满足
                return 0;
            }


            // 计算目标区域的方向向量，限制摄像头必须在平面背面，且垂直达标
            Vector3 camToKeyDir = (keyPositionB - keyPositionA).normalized;
            // Signed distance of the camera along the unit axis from A toward B. Only values
            // between 0.02 and 1.2 world units count; anything else returns 0 before the position
            // test.
            float factor = Vector3.Dot(fromObjsToCam, camToKeyDir);
            float factorMin = 0.02f; // 阈值内立即完成，否则闭眼容易误触
            float factorMax = 1.2f; // 摄像机必须在钥匙孔B，连续两个斜坡的情况

            // 判断摄像头在不在目标区域的方向上
            if (factor < factorMin || factor > factorMax) {
                // 方向不对，无效
                return 0;
            }
            
            // 现在要计算摄像头处于目标区域偏离平面的距离

            //  1. 计算上顶点在方向轴上的投影点
            Vector3 top_fromAToCam = keyPositionC - keyPositionA;
            // Projects C onto the axis. top_n is the foot of C on that axis, so keywidth below is
            // C's distance from the axis.
            float n_factor = Vector3.Dot(top_fromAToCam, camToKeyDir);
            Vector3 top_n = camToKeyDir * n_factor + keyPositionA;


            // 现在计算4个支持点的位置


            float keywidth = (keyPositionC - top_n).magnitude;
            // right顶点的高度
            float cameraDistanceRight = keywidth * ss.keyState.right_up_ratio;
            // down顶点高度
            float cameraDistanceDown = keywidth * ss.keyState.down_up_ratio;

            // The three ratios scale keywidth to place the right, bottom and left points around
            // top_n in the plane through top_n perpendicular to the axis. Together with top, they
            // form a four-sided target shape.
            float cameraDistanceLeft = keywidth * ss.keyState.left_up_ratio;



            // 由于是左右手，因此cross顺序改变
            Vector3 topNormal = (keyPositionC - top_n).normalized;
            // Unity uses a left-handed coordinate system, so the operands are ordered to make
            // vRightDir point to the side intended for "right" below.
            Vector3 vRightDir = Vector3.Cross(-camToKeyDir, topNormal);

            Vector3 top = keyPositionC;
            Vector3 right = top_n + cameraDistanceRight * vRightDir;
            Vector3 bottom = top_n + cameraDistanceDown * -topNormal;
            Vector3 left = top_n + cameraDistanceLeft * -vRightDir;


            // For each edge, the point on the edge's line nearest to top_n is top + dot(top_n -
            // top, d)·d. The vector from top_n to that point has the centre-to-edge distance as
            // its magnitude (kept in pos_normal_*) and the edge's outward normal as its direction.
            // The bottom edges use bottom and cameraDistanceDown in the same way.
            Vector3 fromTopToRight = (right - top).normalized;
            Vector3 check_normal_Right = Vector3.Dot(-topNormal, fromTopToRight) * keywidth * fromTopToRight + 
                                        top - top_n;
            float pos_normal_Right = check_normal_Right.magnitude;
            check_normal_Right = check_normal_Right.normalized;

            Vector3 fromTopToLeft = (left - top).normalized;
            Vector3 check_normal_Left = Vector3.Dot(-topNormal, fromTopToLeft) * keywidth * fromTopToLeft + 
                                top - top_n;
            float pos_normal_Left = check_normal_Left.magnitude;
            check_normal_Left = check_normal_Left.normalized;

            Vector3 fromBottomToLeft = (left - bottom).normalized;
            Vector3 check_normal_DownLeft = Vector3.Dot(topNormal, fromBottomToLeft) * cameraDistanceDown * fromBottomToLeft + 
                                                bottom - top_n;
            float pos_normal_DownLeft = check_normal_DownLeft.magnitude;

            check_normal_DownLeft = check_normal_DownLeft.normalized;

            Vector3 fromBottomToRight = (right - bottom).normalized;

            Vector3 check_normal_DownRight = Vector3.Dot(topNormal, fromBottomToRight) * cameraDistanceDown * fromBottomToRight + 
                                            bottom - top_n;
            float pos_normal_DownRight = check_normal_DownRight.magnitude;
            check_normal_DownRight = check_normal_DownRight.normalized;


            // Scaling the A-to-camera vector by n_factor/factor makes its axial component equal
            // n_factor. This moves the camera along its line from A onto the target plane; factor
            // is at least 0.02 here, so the division is defined.
            Vector3 normal_camera_temp = fromObjsToCam / factor * n_factor + keyPositionA;
            Vector3 tempCam = normal_camera_temp - top_n;

            // How far the projected camera lies from the centre along each edge normal; the
            // shape's edge itself is at pos_normal_*.
            float res_normal_Right = Vector3.Dot(tempCam, check_normal_Right);
            float res_normal_Left = Vector3.Dot(tempCam, check_normal_Left);
            float res_normal_DownRight = Vector3.Dot(tempCam, check_normal_DownRight);
            float res_normal_DownLeft = Vector3.Dot(tempCam, check_normal_DownLeft);


            // 定义一个区域（0~1）
            float range = ss.keyState.positionTrigger - ss.keyState.positionRange;

            float n_Left = (res_normal_Left - pos_normal_Left * ss.keyState.positionRange) 
                            / (pos_normal_Left * range);
            n_Left = 1.0f - Mathf.Clamp01(n_Left);
            float n_Right = (res_normal_Right - pos_normal_Right * ss.keyState.positionRange) 
                            / (pos_normal_Right * range);
            n_Right = 1.0f - Mathf.Clamp01(n_Right);
            float n_DownLeft = (res_normal_DownLeft - pos_normal_DownLeft * ss.keyState.positionRange) 
                            / (pos_normal_DownLeft * range);
            n_DownLeft = 1.0f - Mathf.Clamp01(n_DownLeft);
            float n_DownRight = (res_normal_DownRight - pos_normal_DownRight * ss.keyState.positionRange) 
                            / (pos_normal_DownRight * range);
            n_DownRight = 1.0f - Mathf.Clamp01(n_DownRight);
            float n_Big = 1f;
            // The smallest edge value decides, so the camera reaches full credit only inside the
            // inner scaled shape on every side.
            n_Big = Mathf.Min(n_Big, n_Left, n_Right, n_DownLeft, n_DownRight);
            n = n_Big * factor1;
            return n;
        }
        return n;
    }

    /// <summary>
    /// The level root name is zero-padded to two digits, so level 7 looks for root/level_07 and
    /// level 12 for root/level_12. Children are named by letter plus step id, such as newKeyObjA3.
    /// Their positions are local to the root, and each is stored in GameManager under the step id,
    /// replacing any earlier entry with that id.
    /// </summary>
    public virtual void SetKeyObjects()
    {

        // load key objects
        string levelIndex = _level < 10 ? "0" + _level : _level.ToString();
        GameObject levelContent = GameObject.Find("root/level_" + levelIndex);

        foreach(KeyValuePair<int, StepState> v in _stepStates){
            StepState temp = v.Value;

            // Key Obj A
            Vector3 pos = temp.keyState.position_A; // convert to vector3
            Transform tmpo = levelContent.transform.Find("newKeyObjA" + v.Key);
            tmpo.localPosition = pos;
            if (GameManager.instance.newKeyObjAs.ContainsKey(v.Key)) {
                GameManager.instance.newKeyObjAs[v.Key] = tmpo.gameObject;
            }
            else {
                GameManager.instance.newKeyObjAs.Add(v.Key, tmpo.gameObject); 
            }
            
            // Key Obj B
            pos = temp.keyState.position_B; // convert to vector3
            tmpo = levelContent.transform.Find("newKeyObjB" + v.Key);
            tmpo.localPosition = pos;
            if (GameManager.instance.newKeyObjBs.ContainsKey(v.Key)) {
                GameManager.instance.newKeyObjBs[v.Key] = tmpo.gameObject;
            }
            else {
                GameManager.instance.newKeyObjBs.Add(v.Key, tmpo.gameObject); 
            }
            

            // Key Obj C
            pos = temp.keyState.position_C; // convert to vector3
            tmpo = levelContent.transform.Find("newKeyObjC" + v.Key);
            tmpo.localPosition = pos;
            if (GameManager.instance.newKeyObjCs.ContainsKey(v.Key)) {
                GameManager.instance.newKeyObjCs[v.Key] = tmpo.gameObject;
            }
            else {
                GameManager.instance.newKeyObjCs.Add(v.Key, tmpo.gameObject); 
            }
            
        }

        

    }    

    /// <summary>
    /// Every step goes back to inactive, finished ones included, and every mechanism back to state
    /// index 0.
    /// </summary>
    public virtual void ResetLevel()
    {
        ResetStep();
        ResetMechanism();
    }

    public virtual void ResetStep()
    {
        foreach(KeyValuePair<int, StepState> v in _stepStates)
        {
            StepState temp = v.Value;
            temp.process = StepState.StepProcess.STEP_INACTIVE;
        }
    }

    public virtual void ResetMechanism()
    {
        foreach(KeyValuePair<int, MechanismState> v in _mechanismStates)
        {
            MechanismState ms = v.Value;
            ms.stateIndex = 0;
        }
        
    }

    /********************
    * state switching  *
    ********************/
    public virtual void SwitchChoosingToLoadingState()
    {
        // The mist's appear callback (MistAppearCallback) destroys the scene through SceneLoader
        // while the game is in LOADING_LEVEL.
        MistAppear();
    }

    public virtual void SwitchLoadingToStartingState()
    {
        // Reports the level entry first, then builds the UI for the current HoloKit mode and
        // device shape.
        UnisdkManager.Instance.SendPlayerEnterLevel(_level);

        bool inHoloKitMode = HoloModeSwitch.Instance.InHoloKitMode;
        bool isIphoneX = NativeFunctions.IsIphoneX();
        
        GameManager.instance.InstantiateUI(_level, inHoloKitMode, isIphoneX);
        
    }

    /// <summary>
    /// In normal mode each named canvas under UIObj is disabled; in HoloKit mode HoloUIManager
    /// deactivates the UI instead. The last level goes straight to GameManager's ending-to-loading
    /// switch. Other levels raise the mist, whose callback in ENDING_LEVEL creates the end
    /// subtitles.
    /// </summary>
    public virtual void SwitchStartingToEndingState()
    {
        bool inHoloKitMode = HoloModeSwitch.Instance.InHoloKitMode;
        if (!inHoloKitMode) {
            // UI prefab
            //   ├─UIObjects
            GameObject mainUI = GameManager.instance.UIObj.transform.Find("mainUI").gameObject;
            mainUI.GetComponent<Canvas>().enabled = false;

            // UI prefab
            //   ├─UIObjects
            GameObject backUI = GameManager.instance.UIObj.transform.Find("BackUI").gameObject;
            backUI.GetComponent<Canvas>().enabled = false;

            // UI prefab
            //   ├─UIObjects
            GameObject resetUI = GameManager.instance.UIObj.transform.Find("ResetUI").gameObject;
            resetUI.GetComponent<Canvas>().enabled = false;

            // UI prefab
            //   ├─UIObjects
            GameObject settingUI = GameManager.instance.UIObj.transform.Find("SettingUI").gameObject;
            settingUI.GetComponent<Canvas>().enabled = false;

            // UI prefab
            //   ├─UIObjects
            GameObject pictureUI = GameManager.instance.UIObj.transform.Find("PictureUI").gameObject;
            pictureUI.GetComponent<Canvas>().enabled = false;

            GameObject helpUI = GameManager.instance.UIObj.transform.Find("HelpUI").gameObject;
            helpUI.GetComponent<Canvas>().enabled = false;

            GameObject modeUI = GameManager.instance.UIObj.transform.Find("ModeUI").gameObject;
            modeUI.GetComponent<Canvas>().enabled = false;
        }
        else {
            //UI Prefab - UIObjects
            GameObject holoUI = GameManager.instance.UIObj;
            holoUI.GetComponent<HoloUIManager>().DeactivateUI();
        }

        if (_level == GameManager.instance.lastLevel) {
            GameManager.instance.SwitchEndingToLoadingState();
        }
        else {
            MistAppear();
        }
        
    }

    /// <summary>
    /// After the last level the staff panel is shown; otherwise the next scene is prepared.
    /// </summary>
    public virtual void SwitchEndingToLoadingState()
    {
        if (_level == GameManager.instance.lastLevel) {
            StaffUIAppear();
        }
        else {
            GameManager.instance.PrepareLoadNextScene();
        }
    }

    // animation event
    public virtual void LoadSubtitleCreate()
    {
        // 实例化字幕资源并显示
        GameObject curGo = GameManager.instance.InstantiateLoadSubtitle();
        _loadSubtitleManager = curGo.GetComponent<SubtitleManager>();
        _levelSubtitle = GameManager.instance.SetSubtitleText();
        _loadSubtitleManager.SetState(_levelSubtitle, 1);
    }

    public virtual void EndSubtitleCreate()
    {
        // 实例化字幕资源并显示
        GameObject curGo = GameManager.instance.InstantiateEndSubtitle();
        _endSubtitleManager = curGo.GetComponent<SubtitleManager>();
        _levelSubtitle = GameManager.instance.SetSubtitleText();
        _endSubtitleManager.SetState(_levelSubtitle, 2);
    }

    public virtual void MistAppear()
    {
        // The reloading flag is raised before the fog lookup and stays set even if the lookup
        // fails; MistDispear lowers it again.
        UnityARCameraManager.Instance._isReLoading = true;

        // Without the fog object, the error is logged and neither the effect nor the Mist sound
        // plays.
        GameObject obj = GameObject.Find("ui_animafog");
        if (obj == null)
        {
            Debug.LogError("Mist Resource Missing!");
            return;
        }
        MistState mist = obj.GetComponent<MistState>();

        //播放特效
        mist.PlayAppear();
        GameManager.instance.SetSE("Mist");
    }

    public virtual void MistDispear()
    {
        UnityARCameraManager.Instance._isReLoading = false;

        GameObject obj = GameObject.Find("ui_animafog");
        if (obj == null)
        {
            Debug.LogError("Mist Resource Missing!");
            return;
        }
        MistState mist = obj.GetComponent<MistState>();
        mist.PlayDispear();
    }

    public virtual void LoadSubtitleAppear()
    {
        _loadSubtitleManager.isPerform = true;
        Animator animator = _loadSubtitleManager.GetComponent<Animator>();
        // Playing from normalized time 0 restarts the clip even if it is already running.
        animator.Play("Appear",-1, 0);
    }

    public virtual void EndSubtitleAppear()
    {
        _endSubtitleManager.isPerform = true;
        Animator animator = _endSubtitleManager.GetComponent<Animator>();
        // The clip name carries the current stateIndex, so stateIndex 2 plays Appear2.
        // EndSubtitleAppearCallback increments the index, so each later appear moves to the next
        // clip.
        animator.Play("Appear" + _endSubtitleManager.stateIndex, -1, 0);
    }

    public virtual void LoadSubtitleDispear()
    {
        _loadSubtitleManager.isPerform = true;
        Animator animator = _loadSubtitleManager.GetComponent<Animator>();
        animator.Play("Dispear",-1, 0);
    }

    public virtual void EndSubtitleDispear()
    {
        _endSubtitleManager.isPerform = true;
        Animator animator = _endSubtitleManager.GetComponent<Animator>();
        animator.Play("Dispear", -1, 0);
    }

    public virtual void ChooseMechanism(int id)
    {
        // stateCd marks a cutscene in progress. It is set before the cutscene starts and cleared
        // only in ChooseMechanismCallback, so repeat choices made meanwhile are dropped.
        MechanismState mechanismState = _mechanismStates[id];
        if (mechanismState.stateCd == true)
        {
            Debug.Log("mechanism cding...");
            return;
        }
        CutsceneController cutsceneController = new CutsceneController();
        // A single-state mechanism plays only from index 0; once the callback moves it to 1,
        // further choices do nothing. Multi-state mechanisms play the cut stored for their current
        // index every time.
        if (mechanismState.stateCount == 1)
        {
            if (mechanismState.stateIndex == 0)
            {
                // state: 0->1
                string stateCut = mechanismState.stateCut[mechanismState.stateIndex];
                mechanismState.stateCd = true;
                cutsceneController.instance(stateCut);
                // When the Intro section responds, ChooseMechanismCallback receives this mechanism
                // id.
                cutsceneController.PlaySectionAndGetResponse<int>("Intro", ChooseMechanismCallback, id);
            }
        }
        else
        {
            // multi states
            string stateCut = mechanismState.stateCut[mechanismState.stateIndex];
            mechanismState.stateCd = true;
            cutsceneController.instance(stateCut);
            cutsceneController.PlaySectionAndGetResponse<int>("Intro", ChooseMechanismCallback, id);
        }
    }

    public virtual void DragMechanism(int id, int direction)
    {

    }

    public virtual void ClearMechanism()
    {
        // Only the sound effect is played here; overrides can add more.
        GameManager.instance.SetSE("Mechanism");
    }
    
    public virtual void ClearStep(int id)
    {

    }

    public virtual void PrepareClearStep(int id) {
    }

    public virtual void LoseClearStep(int id) {
    }

    public virtual void ClearLevel()
    {
        bool inHoloKitMode = HoloModeSwitch.Instance.InHoloKitMode;
        if (!inHoloKitMode) {
            // UI prefab
            //   ├─UIObjects
            //     ├─mainUI
            //       ├─triggerBtn
            GameObject UIObj = GameManager.instance.UIObj;
            // Hides the main canvas, then turns off the trigger button's outline and effect
            // children.
            UIObj.transform.Find("mainUI").GetComponent<Canvas>().enabled = false;

            // UI prefab
            //   ├─UIObjects
            //     ├─mainUI
            //       ├─triggerBtn
            //        ├─triggerOutline
            UIObj.transform.Find("mainUI/triggerBtn/triggerOutline").gameObject.SetActive(false);

            // UI prefab
            //   ├─UIObjects
            //     ├─mainUI
            //       ├─triggerBtn
            //        ├─Effect_button_tianchong
            UIObj.transform.Find("mainUI/triggerBtn/Effect_button_tianchong").gameObject.SetActive(false);
        }
        
    }
    




    /********************
    * community        *
    ********************/
    public void StaffUIAppear()
    {
        // UI prefab
        //  - UIObjects
        //   - NewStaffUI
        UnityARCameraManager.Instance._isReLoading = true;
        // Raises the reloading flag until StaffUIAppearCallback clears it and returns to level
        // selection.
        GameObject staffPanel = GameManager.instance.UIObj.transform.Find("NewStaffUI").gameObject;
        staffPanel.GetComponent<Canvas>().enabled = true;
        Animator animator = staffPanel.GetComponent<Animator>();
        animator.Play("StaffPanelAppear", -1, 0.0f);
    }

    
    /********************
    * callback         *
    ********************/
    public virtual void MistAppearCallback()
    {
        // Other game states do nothing here.
        switch (GameManager.instance.gameState) {
            case GameManager.GameState.LOADING_LEVEL:
                SceneLoader.Instance.SceneDestroy();
                break;
            case GameManager.GameState.ENDING_LEVEL:
                // after clear step (you can escape the level as well)
                EndSubtitleCreate();
                break;
        }
    }

    public virtual void MistDispearCallback()
    {
        GameManager.instance.SwitchLoadingToStartingState();
    }

    public virtual void LoadSubtitleAppearCallback()
    {
        // Stamping stateTimer with the current time and moving stateIndex forward lets
        // SubtitleManager time the next line from this moment.
        _loadSubtitleManager.isPerform = false;
        _loadSubtitleManager.stateTimer = Time.time;
        _loadSubtitleManager.stateIndex++;
    }

    public virtual void EndSubtitleAppearCallback()
    {
        _endSubtitleManager.isPerform = false;
        _endSubtitleManager.stateTimer = Time.time;
        _endSubtitleManager.stateIndex++;
    }

    public virtual void LoadSubtitleDispearCallback()
    {
        _loadSubtitleManager.isPerform = false;
        // MistDispear's callback then moves GameManager into the starting state, after which this
        // subtitle object is destroyed.
        MistDispear();
        GameObject.Destroy(_loadSubtitleManager.gameObject);
    }

    public virtual void EndSubtitleDispearCallback()
    {
        _endSubtitleManager.isPerform = false;
        // Hands control back to GameManager before the end subtitle object is destroyed.
        GameManager.instance.SwitchEndingToLoadingState();
        GameObject.Destroy(_endSubtitleManager.gameObject);
    }

    public virtual void ClearStepCallback(int id)
    {
    }

    public virtual void ChooseMechanismCallback(int id)
    {
        // Clears the cooldown set in ChooseMechanism, then advances the state. A multi-state
        // mechanism wraps around: with stateCount 3, index 2 becomes (2+1)%3=0.
        MechanismState mechanismState = _mechanismStates[id];
        mechanismState.stateCd = false;
        if (mechanismState.stateCount == 1)
        {
            // state: 0->1
            mechanismState.stateIndex = 1;
        }
        else
        {
            // multi states
            mechanismState.stateIndex = (mechanismState.stateIndex + 1) % mechanismState.stateCount;
        }
        // The clear conditions are checked after every change, so the mechanism sound plays as
        // soon as the targets are met.
        if (CheckMechanism())
        {
            ClearMechanism();
        }
    }

    public virtual void DragMechanismCallback(int id, int direction)
    {
    }


    public void StaffUIAppearCallback() {
        UnityARCameraManager.Instance._isReLoading = false;
        GameManager.instance.BackToChooseLevel();
    }

    public virtual void OnSetTriggerObjects() {
        SetTriggerObjects();
    }

    /// <summary>
    /// Each call creates a new trigger object per step and registers it in GameManager.triggerObjs
    /// under the step id, replacing any earlier entry. Its ProgressBar ID is set to that step id.
    /// </summary>
    public virtual void SetTriggerObjects()
    {

        // load key objects
        string levelIndex = _level < 10 ? "0" + _level : _level.ToString();
        GameObject levelContent = GameObject.Find("root/level_" + levelIndex);


        foreach(KeyValuePair<int, StepState> v in _stepStates) {
            StepState temp = v.Value;

            // trigger obj
            Vector3 pos = temp.keyState.triggerLogoPosition; // convert to vector3
            // Created at the origin first; after parenting, localPosition places it relative to
            // the level root.
            GameObject tmpo = GameObject.Instantiate(GameManager.instance.triggerUIPrefab, Vector3.zero, Quaternion.identity);
            tmpo.transform.parent = levelContent.transform;
            tmpo.transform.localPosition = pos;
            tmpo.GetComponent<ProgressBar>().ID = v.Key;
            if (GameManager.instance.triggerObjs.ContainsKey(v.Key)) {
                GameManager.instance.triggerObjs[v.Key] = tmpo;
            }
            else {
                GameManager.instance.triggerObjs.Add(v.Key, tmpo); 
            }
            
        }

    }
}
