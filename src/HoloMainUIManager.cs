/*
 * Drives the main holo menu as a ring of buttons. The update callback registered under
 * HOLO_MAIN_UI highlights the button at _selected, moves the index with LEFT and RIGHT, clicks it
 * with A, and drops to HOLO_NONE_UI on B. Each click handler builds a cutscene controller for a
 * named clip, then hands it uiManager.SetState and the target state for the "Intro" section. The
 * menu switch therefore goes through the controller and is not made directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Slate;

public class HoloMainUIManager : MonoBehaviour
{
    public HoloUIManager uiManager;
    public List<Button> buttonGroup;
    /// <summary>
    /// Index into buttonGroup, kept within 0..Count-1 by the wrap-around arithmetic. Only Awake
    /// resets it, so the choice survives disabling and re-enabling the menu.
    /// </summary>
    private int _selected;
    
    void Awake()
    {
        _selected = 0;
    }

    void Start()
    {
        uiManager.uiUpdateMethods.Add(HoloUIManager.HoloUIState.HOLO_MAIN_UI, UpdateMainUI);
        uiManager.uiEnableMethods.Add(HoloUIManager.HoloUIState.HOLO_MAIN_UI, EnableMainUI);
        uiManager.uiDisableMethods.Add(HoloUIManager.HoloUIState.HOLO_MAIN_UI, DisableMainUI);
    }

    public void UpdateMainUI()
    {
        // The highlight is set before input is read, so a move made this frame shows on the next
        // frame.
        SelectButton(_selected);

        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.LEFT))
        {
            // Adding Count keeps the left operand non-negative, because C# % keeps the dividend's
            // sign. With 4 buttons, 0 becomes (0+4-1)%4 = 3 instead of -1. An empty buttonGroup
            // throws, so at least one button is required.
            _selected = (_selected + buttonGroup.Count - 1) % buttonGroup.Count; 
        }
        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.RIGHT))
        {
            // With 4 buttons, 3 wraps to (3+1)%4 = 0.
            _selected = (_selected + 1) % buttonGroup.Count; 
        }
        
        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA))
        {
            // Clicks the index after this frame's movement, so a move and A in the same frame act
            // on the newly chosen button.
            ClickButton(_selected);
            
        }
        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNB))
        {
            uiManager.SetState(HoloUIManager.HoloUIState.HOLO_NONE_UI);
        }
    }

    public void EnableMainUI()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.enabled = true;
    }

    public void DisableMainUI()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.enabled = false;
    }

    public void SelectButton(int selected)
    {
        buttonGroup[selected].Select();
    }

    public void ClickButton(int selected)
    {
        ExecuteEvents.Execute (buttonGroup[selected].gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    public void onBackBtnClick()
    {
        // A fresh controller is made on every click. The change to HOLO_BACK_UI is passed in along
        // with SetState instead of being made here.
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("BackBtnClick");

        cutsceneController.PlaySectionAndGetResponse<HoloUIManager.HoloUIState>(
                "Intro",
                uiManager.SetState,
                HoloUIManager.HoloUIState.HOLO_BACK_UI
            );
    }

    public void onResetBtnClick()
    {
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("ResetBtnClick");

        cutsceneController.PlaySectionAndGetResponse<HoloUIManager.HoloUIState>(
                "Intro",
                uiManager.SetState,
                HoloUIManager.HoloUIState.HOLO_RESET_UI
            );
    }
 
    public void onModeBtnClick()
    {
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("ModeBtnClick");

        cutsceneController.PlaySectionAndGetResponse<HoloUIManager.HoloUIState>(
                "Intro",
                uiManager.SetState,
                HoloUIManager.HoloUIState.HOLO_MODE_UI
            );
    }

    public void onSettingBtnClick()
    {
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("SettingBtnClick");

        cutsceneController.PlaySectionAndGetResponse<HoloUIManager.HoloUIState>(
                "Intro",
                uiManager.SetState,
                HoloUIManager.HoloUIState.HOLO_SETTING_UI
            );
    }

    public void onHelpBtnClick()
    {
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("HelpBtnClick");

        cutsceneController.PlaySectionAndGetResponse<HoloUIManager.HoloUIState>(
                "Intro",
                uiManager.SetState,
                HoloUIManager.HoloUIState.HOLO_HELP_UI
            );
    }
}
