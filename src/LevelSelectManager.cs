/*
 * Runs the level-select map for two sections, base and DLC, from the first home-button press until
 * a level is launched. Start reads the saved section and takes one of two paths. On a fresh entry
 * it waits for OnHomeBtnPress. When the static back flag was set after a level, it jumps straight
 * to the finished map. The home press plays an intro cutscene whose end callback calls
 * MapStateInit. OnSelectLevel then validates the pick and plays a level cutscene whose callback
 * hands control to GameManager or NewGameManager. SwitchLvSelectMode swaps maps through a dissolve
 * effect, guarded by _switchLock and completed by BaseToDlcDone or DlcToBaseDone.
 */
using UnityEngine;
using System.Collections.Generic;
using Slate;

public class LevelSelectManager : MonoBehaviour
{
    /// <summary>
    /// States advance WaitHomeBtn, MapShowIn, MapStateInit, EnterLevel, Playing. OnHomeBtnPress
    /// only acts in WaitHomeBtn, and OnSelectLevel checks for MapStateInit on most of its paths.
    /// </summary>
    private enum LevelSelectState
    {
        WaitHomeBtn = 1,
        MapShowIn = 2,
        MapStateInit = 3,
        Idle = 4,
        EnterLevel = 5,
        Playing = 6
    }

    private static LevelSelectManager _instance;

    public static LevelSelectManager Instance
    {
        get
        {
            // Finds the scene's component on first access, so callers that reach Instance before
            // Awake still get it.
            if (null == _instance)
            {
                _instance = FindObjectOfType<LevelSelectManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Any later manager destroys its own GameObject and returns, leaving the registered one in
        // place.
        if (null != _instance && _instance != this)
        {
            GameObject.Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    private const int MAX_BASE_LEVEL = 12;
    private const int MAX_DLC_LEVEL = 11;
    public GameObject _root;

    public GameObject _homeUI;
    public GameObject UserCenterUI;
    public GameObject UserLiscenseUI;
    private UserCenterButton _userCenterBtnCls;

    #region base map

    public GameObject _sceneBase;

    public GameObject _girl;

    public GameObject _board;
    private Transform _baseBoardTrans;

    public GameObject _zhunxing;

    public List<GameObject> _levelItems;

    public GameObject _planePrefab;

    #endregion
    public GameObject _boardShowEF;
    #region Dlc map

    public GameObject _sceneDlc;

    public GameObject _dlcButterfly;

    public GameObject _dlcMap;
    private Transform _dlcMapTrans;

    public GameObject _dlcZhunxing;

    public List<GameObject> _dlcLevelItems;

    public GameObject _dlcPlanePrefab;

    #endregion
    public GameObject _mapShowEF;
    public GameObject _mapShowEF2;

    private LevelSelectState _state;
    /// <summary>
    /// Highest cleared base level, read from GameManager.recLevel in ShowActiveItems. OnSelectLevel
    /// accepts base ids up to this value plus one.
    /// </summary>
    private int _lastClearBaseLevel;
    /// <summary>
    /// DLC counterpart: NewGameManager.recScene minus one, clamped at zero.
    /// </summary>
    private int _lastClearDlcLevel;
    private int _selectedLevelId;
    /// <summary>
    /// Holds an AppManager.SECTION value as an int and picks the branch in most switches below; a
    /// value other than BASE or DLC makes those switches do nothing.
    /// </summary>
    private int _selectLevelMode;

    /// <summary>
    /// Static, so it survives the scene reload after a level. SelectLevelGameplayCallback sets it,
    /// Reset clears it, and Start uses it to skip the home screen.
    /// </summary>
    private static bool _isBackFlag;
    private static bool _isReset = true;


    //Mode switch
    private DLevel100Dissolve _dissolveEF;
    private Lv100Switcher _switchBtn;
    /// <summary>
    /// Set while a level pick or map dissolve is in progress; SwitchLvSelectMode refuses to run
    /// while it is true.
    /// </summary>
    private bool _switchLock;

    public int SelectLvMode { get { return _selectLevelMode; } }

    void Start()
    {
        _baseBoardTrans = _board.transform;
        _dlcMapTrans = _dlcMap.transform;
        _dissolveEF = GetComponent<DLevel100Dissolve>();
        _switchLock = false;

        // Falls back to BASE when nothing was saved; BaseToDlcDone and DlcToBaseDone write this
        // value back.
        _selectLevelMode = SaveLoadManager.Instance.PlaySection.Load((int)AppManager.SECTION.BASE);

        SceneVisibilityInit();

        // Back path: the map is rebuilt at its final pose and enters MapStateInit without the
        // intro cutscene. MapStateInit calls _switchBtn.Show, so initHomeUI must already have set
        // _switchBtn.
        if (_isBackFlag)
        {
            SceneLoader.Instance.SceneLoadRequest(0);
            SetBoardToEndPos();
            HideLevelItems();
            ShowActiveItems();
            MapStateInit();

        }
        else
        {
            // Fresh path: the map root stays hidden until OnHomeBtnPress.
            _root.SetActive(false);
            _state = LevelSelectState.WaitHomeBtn;

            bool isFather = BrivoRix.Unity3d.SdkU3d.hasFeature("FEATURE_HAS_MANAGER"); //是否是父账户模式，返回是则有会有登陆界面
            if (isFather)
            {
                // The field is replaced by the new instance, so the Destroy in OnHomeBtnPress
                // removes that copy.
                UserCenterUI = Instantiate(UserCenterUI);
                _userCenterBtnCls = UserCenterUI.GetAddComponent<UserCenterButton>();
            }
        }
    }

    /// <summary>
    /// Activates only the current section's scene. The plane prefab is passed to MiniAncor on a
    /// fresh entry only, not on the back path.
    /// </summary>
    private void SceneVisibilityInit()
    {
        switch (_selectLevelMode)
        {
            case (int)AppManager.SECTION.BASE:
                _sceneDlc.SetActive(false);
                _sceneBase.SetActive(true);

                if (!_isBackFlag)
                {
                    MiniAncor.Instance.SetPlanePrefab(_planePrefab);
                }
                break;
            case (int)AppManager.SECTION.DLC:
                _sceneBase.SetActive(false);
                _sceneDlc.SetActive(true);

                if (!_isBackFlag)
                {
                    MiniAncor.Instance.SetPlanePrefab(_dlcPlanePrefab);
                }
                break;
        }
    }

    /// <summary>
    /// Puts both boards at the same fixed local pose with renderers on, and hides the girl and
    /// butterfly, so either map can be shown at once without its intro cutscene.
    /// </summary>
    private void SetBoardToEndPos()
    {
        _girl.SetActive(false);
        _dlcButterfly.SetActive(false);

        //Board
        _baseBoardTrans.localPosition = new Vector3(0, 0.567f, 0.085f);
        _baseBoardTrans.localRotation = Quaternion.Euler(57.709f, 0.0f, 0.0f);
        _board.GetComponent<MeshRenderer>().enabled = true;
        //Dlc board
        _dlcMapTrans.localPosition = new Vector3(0, 0.567f, 0.085f);
        _dlcMapTrans.localRotation = Quaternion.Euler(57.709f, 0.0f, 0.0f);
        _dlcMap.GetComponent<MeshRenderer>().enabled = true;
    }
    void Update()
    {

    }
    #region Home UI
    /// <summary>
    /// Stores the home UI and its Lv100Switcher. On the back path every child of the home UI is
    /// hidden, the switch button is shown again and the HomeButton is put in back mode.
    /// </summary>
    public void initHomeUI(GameObject homeUI)
    {
        _homeUI = homeUI;
        _switchBtn = _homeUI.GetComponent<Lv100Switcher>();

        //Do not press Home button on base/dlc map
        if (_isBackFlag)
        {
            var cnt = _homeUI.transform.GetChildCount();
            for (int i = 0; i < cnt; ++i)
            {
                _homeUI.transform.GetChild(i).gameObject.SetActive(false);
            }
            _switchBtn.Show();
            var btn = _homeUI.GetAddComponent<HomeButton>();
            btn.IsBackMode = true;
        }
    }
    /// <summary>
    /// Clears the static back flag so the next Start takes the fresh path, and resets AR through
    /// ArInstance.
    /// </summary>
    public static void Reset()
    {
        _isBackFlag = false;
        ArInstance.Inst.ResetAR();
    }

    #endregion 
    #region Level Select



    /// <summary>
    /// Validates the picked level, builds its cutscene name and plays that cutscene's "Intro"
    /// section, continuing in SelectLevelGameplayCallback. Base ids pass only in MapStateInit and
    /// from 0 to last cleared plus one. For example, with _lastClearBaseLevel 3, ids 0 to 4 pass,
    /// and id 4 builds "Level4Cutscene".
    /// </summary>
    public void OnSelectLevel(int levelId)
    {

        string cutscene = string.Empty;
        CutsceneController _cutsceneController = new CutsceneController();
        switch (_selectLevelMode)
        {
            case (int)AppManager.SECTION.BASE:
                if (_state != LevelSelectState.MapStateInit || levelId < 0 || levelId > (_lastClearBaseLevel + 1))
                {
                    Debug.Log("############level select get a wrong level id: " + levelId);
                    return; 
                }

                cutscene = "Level" + levelId + "Cutscene";
                break;
            case (int)AppManager.SECTION.DLC:
                // Ids 10 and 11 skip the state and range check. Without the purchase the "Shake"
                // cutscene plays. With it, the level opens when the last cleared DLC level exceeds
                // id minus 5: id 10 needs more than 5 and id 11 more than 6, the same thresholds
                // at which ShowActiveItems reveals items 9 and 10.
                if (levelId == 10 || levelId == 11)
                {
                    if (NewGameManager.instance.DLCPurchased != 1)
                    {
                        cutscene = "Level" + (200 + levelId) + "Shake";
                    }
                    else if (_lastClearDlcLevel > levelId - 5)
                    {
                        cutscene = "Level" + (200 + levelId) + "Cutscene";
                    }
                    else
                    {
                        // Bought but not open yet: the pick is refused.
                        return;
                    }
                    Debug.Log("########MapButterfly" + levelId + "Cutscene");
                    NewGameManager.StopCutscene("MapButterfly" + levelId + "Cutscene");
                }
                else
                {
                    if (_state != LevelSelectState.MapStateInit || levelId < 0 || levelId > (_lastClearDlcLevel + 1))
                    {
                        Debug.Log("############level select get a wrong level id: " + levelId);
                        return; 
                    }
                    // Ids from 3 up play a "Shake" cutscene until the DLC is bought; id 3 gives
                    // "Level203Shake", otherwise "Level203Cutscene".
                    if (levelId >= 3 && NewGameManager.instance.DLCPurchased != 1)
                    {
                        cutscene = "Level" + (200 + levelId).ToString() + "Shake";
                    }
                    else
                    {
                        cutscene = "Level" + (200 + levelId).ToString() + "Cutscene";
                    }
                }
                break;
        }

        // Locks the map switch once a pick is accepted (a refused pick leaves it as it was); it is
        // released again only on the extra-map locked path in the callback.
        _switchLock = true;     //锁死模式开关
        _selectedLevelId = levelId;
        _state = LevelSelectState.EnterLevel;
        Debug.Log("cut scene name: " + cutscene);
        _cutsceneController.instance(cutscene);
        _cutsceneController.PlaySectionAndGetResponse("Intro", SelectLevelGameplayCallback);
    }

    /// <summary>
    /// Runs when the level cutscene's intro ends. It sets the back flag so the next Start returns
    /// to the finished map, then activates exactly one of the two game managers and hands it the
    /// level id.
    /// </summary>
    private void SelectLevelGameplayCallback()
    {
        _state = LevelSelectState.Playing;
        _root = null;
        _isBackFlag = true;
        switch (_selectLevelMode)
        {
            case (int)AppManager.SECTION.BASE:
                GameManager.instance.gameObject.SetActive(true);
                NewGameManager.instance.gameObject.SetActive(false);
                GameManager.instance.onChooseLevel(_selectedLevelId);
                break;
            case (int)AppManager.SECTION.DLC:
                GameManager.instance.gameObject.SetActive(false);
                NewGameManager.instance.gameObject.SetActive(true);
                NewGameManager.instance.EnterGame(_selectedLevelId);
                // A locked DLC level only played its shake cutscene, so the lock is released and
                // the map returns to MapStateInit to accept another pick.
                if (_selectedLevelId >= 3 && NewGameManager.instance.DLCPurchased != 1)
                {
                    _switchLock = false;
                    _state = LevelSelectState.MapStateInit;
                }
                break;
        }
    }
    #endregion
    #region Home/Back
    /// <summary>
    /// Ignored unless still in WaitHomeBtn, so only the first press opens the map. It removes the
    /// user-centre UI, shows the root, loads the shared buttons, requests scene 0 and starts
    /// MapShowIn.
    /// </summary>
    public void OnHomeBtnPress() //返回键
    {
        if (_state != LevelSelectState.WaitHomeBtn)
        {
            return;
        }
        Destroy(UserCenterUI);
        Destroy(UserLiscenseUI);
        switch (_selectLevelMode)
        {
            case (int)AppManager.SECTION.BASE:          //Base 
                _root.SetActive(true);
                _girl.SetActive(false);
                break;
            case (int)AppManager.SECTION.DLC:           //DLC
                _root.SetActive(true);
                _dlcButterfly.SetActive(false);
                // Only the DLC map loads the purchase notice; both sections load the purchase and
                // question buttons below.
                NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_PURCHASE_NOTIFY);
                break;
        }

        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_PURCHASE_BUTTON);
        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_QUESTION_BUTTON);
        SceneLoader.Instance.SceneLoadRequest(0);
        MapShowIn();
    }

    /// <summary>
    /// Plays the section's opening cutscene; its end callback, MapStateInit, moves the state on.
    /// </summary>
    private void MapShowIn()
    {
        _state = LevelSelectState.MapShowIn;

        CutsceneController _cutsceneController = new CutsceneController();
        switch (_selectLevelMode)
        {
            case (int)AppManager.SECTION.BASE:          //Base 
                _girl.SetActive(true);
                _cutsceneController.instance("Cutscene");
                _cutsceneController.PlaySectionStopSlideAndGetResponse("Intro", MapStateInit);
                break;
            case (int)AppManager.SECTION.DLC:           //DLC
                _dlcButterfly.SetActive(true);
                _cutsceneController.instance("DLCStartCutscene");
                _cutsceneController.PlaySectionStopSlideAndGetResponse("Intro", MapStateInit);
                break;
        }
    }
    private void MapStateInit()
    {
        _state = LevelSelectState.MapStateInit;

        // Only the OPENAFTERQUESTION value is advanced to AFTERFINDPANEL; any other saved value,
        // including the INIT default, is left as it is.
        int _isFirstOpenApp = SaveLoadManager.Instance.FirstOpenFlag.Load((int)AppManager.FIRSTOPENFLAG.INIT);
        if (_isFirstOpenApp == (int)AppManager.FIRSTOPENFLAG.OPENAFTERQUESTION)
        {
            SaveLoadManager.Instance.FirstOpenFlag.Save((int)AppManager.FIRSTOPENFLAG.AFTERFINDPANEL);
        }

        // Once the map is ready, shows the switch button, turns both board renderers on and hides
        // the show-in effects.
        _switchBtn.Show();
        _board.GetComponent<MeshRenderer>().enabled = true;
        _dlcMap.GetComponent<MeshRenderer>().enabled = true;
        _boardShowEF.SetActive(false);
        _mapShowEF.SetActive(false);
        _mapShowEF2.SetActive(false);

        MiniAncor.Instance.HideAnchor();
    }
    #endregion
    #region Level show
    /// <summary>
    /// A mode of -1 means the current section; every item of the chosen section is hidden.
    /// </summary>
    private void HideLevelItems(int mode = -1)
    {
        if (mode == -1)
        {
            mode = _selectLevelMode;
        }
        switch (mode)
        {
            case (int)AppManager.SECTION.BASE:
                for (int i = 0; i < _levelItems.Count; ++i)
                {
                    _levelItems[i].SetActive(false);
                }
                break;
            case (int)AppManager.SECTION.DLC:
                for (int i = 0; i < _dlcLevelItems.Count; ++i)
                {
                    _dlcLevelItems[i].SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Reveals level items up to the last cleared level, so the next unplayed one shows too. Base:
    /// recLevel 4 shows items 0 to 4, capped at item 11. DLC: recScene 4 gives last cleared 3 and
    /// items 0 to 3, capped at item 10.
    /// </summary>
    public void ShowActiveItems(int mode = -1)
    {
        if (mode == -1)
        {
            mode = _selectLevelMode;
        }
        switch (mode)
        {
            case (int)AppManager.SECTION.BASE:
                _lastClearBaseLevel = GameManager.instance.recLevel;
                Debug.Log("Show active items: " + _lastClearBaseLevel);
                for (int i = 0; i <= Mathf.Min(_lastClearBaseLevel, 11); ++i)
                {
                    _levelItems[i].SetActive(true);
                }
                break;
            case (int)AppManager.SECTION.DLC:
                _lastClearDlcLevel = NewGameManager.instance.recScene - 1;
                _lastClearDlcLevel = _lastClearDlcLevel < 0 ? 0 : _lastClearDlcLevel;
                for (int i = 0; i <= Mathf.Min(_lastClearDlcLevel, 10); ++i)
                {
                    _dlcLevelItems[i].SetActive(true);
                }
                // The extra DLC items 9 and 10 open after more than 5 and more than 6 cleared
                // levels. Their butterfly cutscene plays on each call until the matching
                // DlcSpecialLevel flag has a saved value.
                if (_lastClearDlcLevel > 5)
                {
                    _dlcLevelItems[9].SetActive(true);
                    if (!SaveLoadManager.Instance.DlcSpecialLevel1Open.HasSavedValue())
                    {
                        NewGameManager.PlayCutscene("MapButterfly10Cutscene", "Intro");
                    }
                }
                if (_lastClearDlcLevel > 6)
                {
                    _dlcLevelItems[10].SetActive(true);
                    if (!SaveLoadManager.Instance.DlcSpecialLevel2Open.HasSavedValue())
                    {
                        NewGameManager.PlayCutscene("MapButterfly11Cutscene", "Intro");
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Switch base map and dlc map
    /// </summary>
    /// <returns></returns>
    public bool SwitchLvSelectMode()
    {
        if (_switchLock)
        {
            return false;
        }
        _switchLock = true;
        _switchBtn.SwitchMode(_selectLevelMode);
        switch (_selectLevelMode)
        {
            case (int)AppManager.SECTION.BASE:
                SetBoardToEndPos();
                HideLevelItems((int)AppManager.SECTION.DLC);
                ShowActiveItems((int)AppManager.SECTION.DLC);
                _sceneDlc.SetActive(true);
                ClickManager.Instance.DisableControl();
                _dissolveEF.BaseToDlc(BaseToDlcDone);
                break;
            case (int)AppManager.SECTION.DLC:
                SetBoardToEndPos();
                HideLevelItems((int)AppManager.SECTION.BASE);
                ShowActiveItems((int)AppManager.SECTION.BASE);
                _sceneBase.SetActive(true);
                ClickManager.Instance.DisableControl();
                _dissolveEF.DlcToBase(DlcToBaseDone);
                break;
        }
        return true;
    }
    /// <summary>
    /// Completes the dissolve into the DLC map. It hides the base scene, saves the new section so
    /// the next Start opens it, restores clicks, points MiniAncor at the DLC plane prefab and
    /// releases the lock.
    /// </summary>
    private void BaseToDlcDone()
    {
        _sceneBase.SetActive(false);
        _selectLevelMode = (int)AppManager.SECTION.DLC;

        SaveLoadManager.Instance.PlaySection.Save(_selectLevelMode);
        ClickManager.Instance.EnableControl();
        MiniAncor.Instance._planePrefab = _dlcPlanePrefab;
        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_PURCHASE_NOTIFY);
        _switchLock = false;

    }
    /// <summary>
    /// Mirror of BaseToDlcDone for the base map, without the purchase notice.
    /// </summary>
    private void DlcToBaseDone()
    {
        _sceneDlc.SetActive(false);
        _selectLevelMode = (int)AppManager.SECTION.BASE;

        SaveLoadManager.Instance.PlaySection.Save(_selectLevelMode);
        ClickManager.Instance.EnableControl();
        MiniAncor.Instance._planePrefab = _planePrefab;
        _switchLock = false;
    }

    #endregion

    #region Get zhunxing
    /// <summary>
    /// Returns a new copy of the current section's prefab named "zhunxin", owned by the caller;
    /// returns null when the section is neither BASE nor DLC.
    /// </summary>
    public GameObject GetZhunXing()
    {
        GameObject zhunxing = null;
        switch(_selectLevelMode)
        {
            case (int)AppManager.SECTION.BASE:
                zhunxing = Instantiate(_zhunxing);
                zhunxing.name = "zhunxin";
                break;
            case (int)AppManager.SECTION.DLC:
                zhunxing = Instantiate(_dlcZhunxing);
                zhunxing.name = "zhunxin";
                break;
        }
        return zhunxing;
    }

    #endregion

    /// <summary>
    /// Re-enables clicks, so a dissolve cut short by destruction does not leave input blocked.
    /// </summary>
    private void OnDestroy()
    {
        ClickManager.Instance.EnableControl();
    }

    /// <summary>
    /// Sets "OutFlag" on the Animator of each AR plane's child named "1", adding an Animator when
    /// absent. The loop stops at the first plane with no such child.
    /// </summary>
    public void DLCHidePlane()
    {
        List<GameObject> planePrefabList;
        ArInstance.Inst.GetPlanePrefabList(out planePrefabList);
        for (int i = 0; i < planePrefabList.Count; ++i)
        {
            //Find plane
            Transform _meshTrans = planePrefabList[i].transform.FindInChildren("1", true);
            if (_meshTrans == null)
            {
                break;
            }
            GameObject _mesh01 = _meshTrans.gameObject;
            if (_mesh01 == null)
            {
                break;
            }
            Animator _meshAnim = _mesh01.GetAddComponent<Animator>();
            if (_meshAnim == null)
            {
                break;
            }
            _meshAnim.SetBool("OutFlag", true);
        }
    }
}
