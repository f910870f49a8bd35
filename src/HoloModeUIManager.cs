/*
 * Runs a yes/no dialog for switching modes under HOLO_MODE_UI. _confirm tracks which button is
 * highlighted, any LEFT or RIGHT press flips it, A clicks the highlighted button through the
 * EventSystem, and B drops to HOLO_NONE_UI. Confirming hands AfterModeYesPress to a ModeYesClick
 * cutscene controller, and that callback clears the UI state and closes the mode. Cancelling hands
 * a ModeNoClick controller a switch back to HOLO_MAIN_UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Slate;

public class HoloModeUIManager : MonoBehaviour
{
    public HoloUIManager uiManager;
    public Button cancelBtn;
    public Button confirmBtn;
    /// <summary>
    /// True means confirmBtn is the current choice. It is set only in Awake and by toggling, so the
    /// last choice survives closing and reopening the dialog.
    /// </summary>
    private bool _confirm;
    
    void Awake()
    {
        _confirm = true;
    }

    void Start()
    {
        uiManager.uiUpdateMethods.Add(HoloUIManager.HoloUIState.HOLO_MODE_UI, UpdateModeUI);
        uiManager.uiEnableMethods.Add(HoloUIManager.HoloUIState.HOLO_MODE_UI, EnableModeUI);
        uiManager.uiDisableMethods.Add(HoloUIManager.HoloUIState.HOLO_MODE_UI, DisableModeUI);
    }

    public void UpdateModeUI()
    {
        if(_confirm)
        {
            SelectButton(confirmBtn);
        }
        else
        {
            SelectButton(cancelBtn);
        }

        // Pressing LEFT and RIGHT together in one frame still flips the choice only once, because
        // the two checks are joined with ||.
        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.LEFT) || HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.RIGHT))
        {
            _confirm = !_confirm;
        }
        
        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA))
        {
            if(_confirm)
            {
                ClickButton(confirmBtn);
            }
            else
            {
                ClickButton(cancelBtn);
            }
        }
        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNB))
        {
            uiManager.SetState(HoloUIManager.HoloUIState.HOLO_NONE_UI);
        }
    }

    public void EnableModeUI()
    {
        Canvas canvas = GetComponent<Canvas>();
        // Needs a child named ModeText. The label's font and SWITCH_AR_MODE_TEXT string are
        // applied each time the dialog opens.
        Text modeText = transform.Find("ModeText").GetComponent<Text>();
        canvas.enabled = true;

        GameManager.instance.ChangeFont(modeText);

        modeText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.SWITCH_AR_MODE_TEXT));
    }

    public void DisableModeUI()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.enabled = false;
    }

    public void SelectButton(Button btn)
    {
        btn.Select();
    }

    public void ClickButton(Button btn)
    {
        ExecuteEvents.Execute (btn.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    public void onConfirmBtnClick()
    {
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("ModeYesClick");

        // Uses the non-generic overload, passing AfterModeYesPress with no state argument.
        cutsceneController.PlaySectionAndGetResponse("Intro", AfterModeYesPress);
    }

    private void AfterModeYesPress()
    {
        // The UI state is set to HOLO_NONE_UI before CloseHoloKitMode is called.
        uiManager.SetState(HoloUIManager.HoloUIState.HOLO_NONE_UI);
        HoloModeSwitch.Instance.CloseHoloKitMode();
    }

    public void onCancelBtnClick()
    {
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("ModeNoClick");
        cutsceneController.PlaySectionAndGetResponse<HoloUIManager.HoloUIState>(
                "Intro",
                uiManager.SetState,
                HoloUIManager.HoloUIState.HOLO_MAIN_UI
            );
    }
}
