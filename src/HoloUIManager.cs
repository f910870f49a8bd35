/*
 * Keeps one current panel state for the HoloKit interface and dispatches to per-state delegates
 * that panel scripts register in three dictionaries. Each frame, Update calls the update delegate
 * for the current state. The no-UI state's handler is registered here in Awake and opens the main
 * panel when B is pressed. SetState runs the old state's disable delegate and then the new state's
 * enable delegate. It turns level-play control and the cursor off while a panel is open and back
 * on when none is. When HoloKit mode closes, the UI object is replaced.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoloUIManager : MonoBehaviour
{
    public List<Canvas> uiCanvasGroup;
    
    public enum HoloUIState
    {
        HOLO_NONE_UI = -1,
        HOLO_MAIN_UI = 0,
        HOLO_BACK_UI,
        HOLO_RESET_UI,
        HOLO_MODE_UI,
        HOLO_SETTING_UI,
        HOLO_HELP_UI
    }

    [System.Flags]
    public enum HoloUIControlMode
    {
        ENABLE_NONE_UI = 0,
        ENABLE_MAIN_UI = 1 << 0,
        ENABLE_BACK_UI = 1 << 1,
        ENABLE_RESET_UI = 1 << 2,
        ENABLE_MODE_UI = 1 << 3,
        ENABLE_SETTING_UI = 1 << 4,
        ENABLE_HELP_UI = 1 << 5,
        /// <summary>
        /// Equals 1 | 2 | 4 | 8 | 32 = 47; the settings bit, 16, is not part of it.
        /// </summary>
        ENABLE_ALL_UI = ENABLE_MAIN_UI | ENABLE_BACK_UI | ENABLE_RESET_UI | ENABLE_MODE_UI | ENABLE_HELP_UI
    }
    
    public delegate void UIUpdateMethod();
    public delegate void UIEnableMethod();
    public delegate void UIDisableMethod();

    private HoloUIState _uiState;
    private HoloUIControlMode _controlMode;

    public Dictionary<HoloUIState, UIUpdateMethod> uiUpdateMethods;
    public Dictionary<HoloUIState, UIEnableMethod> uiEnableMethods;
    public Dictionary<HoloUIState, UIDisableMethod> uiDisableMethods;
    
    private void Awake()
    {
        _uiState = HoloUIState.HOLO_NONE_UI;
        _controlMode = HoloUIControlMode.ENABLE_ALL_UI;
        uiUpdateMethods = new Dictionary<HoloUIState, UIUpdateMethod>();
        uiUpdateMethods.Add(HoloUIState.HOLO_NONE_UI, UpdateNoneUI);
        uiEnableMethods = new Dictionary<HoloUIState, UIEnableMethod>();
        uiDisableMethods = new Dictionary<HoloUIState, UIDisableMethod>();
    }

    private void Start()
    {
        HoloModeSwitch.Instance.CloseHoloKitModeAction += DestroyHoloUI;
    }

    private void Update()
    {
        // This is an indexer lookup, so every state set through SetState needs a registered update
        // delegate, or this throws each frame.
        uiUpdateMethods[_uiState]();
    }

    public void SetControlMode(HoloUIControlMode mode)
    {
        _controlMode = mode;
    }
    
    public void DeactivateUI()
    {
        foreach (var method in uiDisableMethods.Values)
        {
            method();
        }
        var mode = HoloLevelPlayController.HoloLevelPlayControlMode.ENABLE_ALL;
        HoloLevelPlayController.Instance.SetControlMode(mode);
        HoloKitCursor.Instance.Show();
        // Disabling the component stops Update from dispatching any further.
        enabled = false;
    }

    public void UpdateNoneUI()
    {
        // Only the main-menu bit of the control mode gates opening the UI from the no-UI state.
        if ((_controlMode & HoloUIControlMode.ENABLE_MAIN_UI) != 0 &&
            HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNB))
        {
            Debug.Log("UpdateNoneUI");
            SetState(HoloUIState.HOLO_MAIN_UI);
        }
    }

    public void SetState(HoloUIState state)
    {
        // The no-UI state has no enable or disable delegate, so both calls are skipped for it.
        if (_uiState != HoloUIState.HOLO_NONE_UI)
        {
            uiDisableMethods[_uiState]();
        }
        _uiState = state;
        Debug.Log("Holo UI State: " + _uiState);
        if (_uiState != HoloUIState.HOLO_NONE_UI)
        {
            uiEnableMethods[_uiState]();
            var mode = HoloLevelPlayController.HoloLevelPlayControlMode.ENABLE_NONE;
            HoloLevelPlayController.Instance.SetControlMode(mode);
            HoloKitCursor.Instance.Hide();
        }
        else
        {
            var mode = HoloLevelPlayController.HoloLevelPlayControlMode.ENABLE_ALL;
            HoloLevelPlayController.Instance.SetControlMode(mode);
            HoloKitCursor.Instance.Show();
        }
    }

    public void DestroyHoloUI()
    {
        bool isIphoneX = NativeFunctions.IsIphoneX();

        GameObject eventSystem = GameObject.Find("EventSystem");
        if (eventSystem)
        {
            eventSystem.SetActive(false);
        }

        var oldUI = GameManager.instance.UIObj;
        // The old UI reference is taken before InstantiateUI runs, so the object destroyed below
        // is the one that was in place beforehand.
        GameManager.instance.InstantiateUI(GameManager.instance.curLevel, false, isIphoneX);
    
        // 生成一个新Holo UI。 删除自己

        HoloModeSwitch.Instance.CloseHoloKitModeAction -= DestroyHoloUI;
        // Unity's bool conversion skips a null or already destroyed object.
        if (oldUI) Destroy(oldUI);
    }

    /// <summary>
    /// Ensures the disable delegates run and level-play control and the cursor are restored when
    /// this object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        DeactivateUI();
    }
}
