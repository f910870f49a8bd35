/*
 * Runs the yes/no dialog for resetting the level under HOLO_RESET_UI, with the same input handling
 * as the mode dialog. _confirm picks the highlighted button, LEFT or RIGHT toggles it, A clicks it
 * and B drops to HOLO_NONE_UI. Confirming hands AfterResetYesPress to a ResetYesClick cutscene
 * controller. Cancelling hands a ResetNoClick controller SetState with HOLO_MAIN_UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Slate;

public class HoloResetUIManager : MonoBehaviour
{
    public HoloUIManager uiManager;
    public Button cancelBtn;
    public Button confirmBtn;
    /// <summary>
    /// Starts true, so the dialog first opens on confirm. Later openings keep whatever was last
    /// chosen, since nothing resets this on enable.
    /// </summary>
    private bool _confirm;
    
    void Awake()
    {
        _confirm = true;
    }

    void Start()
    {
        uiManager.uiUpdateMethods.Add(HoloUIManager.HoloUIState.HOLO_RESET_UI, UpdateResetUI);
        uiManager.uiEnableMethods.Add(HoloUIManager.HoloUIState.HOLO_RESET_UI, EnableResetUI);
        uiManager.uiDisableMethods.Add(HoloUIManager.HoloUIState.HOLO_RESET_UI, DisableResetUI);
    }

    public void UpdateResetUI()
    {
        // Re-selected every frame so the highlight follows _confirm. A toggle made below shows on
        // the next frame.
        if(_confirm)
        {
            SelectButton(confirmBtn);
        }
        else
        {
            SelectButton(cancelBtn);
        }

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

    public void EnableResetUI()
    {
        Canvas canvas = GetComponent<Canvas>();
        // Needs a child named ResetText. Its font and RESET_TEXT string are applied each time the
        // dialog opens.
        Text resetText = transform.Find("ResetText").GetComponent<Text>();
        canvas.enabled = true;

        GameManager.instance.ChangeFont(resetText);

        resetText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.RESET_TEXT));
    }

    public void DisableResetUI()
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
        cutsceneController.instance("ResetYesClick");

        cutsceneController.PlaySectionAndGetResponse("Intro", AfterResetYesPress);
    }

    private void AfterResetYesPress()
    {
        // Unlike the mode dialog, this calls DeactivateUI before setting HOLO_NONE_UI. The level
        // reset through GameManager runs last, after the UI is shut.
        uiManager.DeactivateUI();
        uiManager.SetState(HoloUIManager.HoloUIState.HOLO_NONE_UI);
        GameManager.instance.onResetLevel();
    }

    public void onCancelBtnClick()
    {
        CutsceneController cutsceneController = new CutsceneController();
        cutsceneController.instance("ResetNoClick");
        // Cancel passes SetState and HOLO_MAIN_UI to the controller rather than switching
        // immediately.
        cutsceneController.PlaySectionAndGetResponse<HoloUIManager.HoloUIState>(
                "Intro",
                uiManager.SetState,
                HoloUIManager.HoloUIState.HOLO_MAIN_UI
            );
    }
}
