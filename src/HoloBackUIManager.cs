/*
 * Runs the back-confirmation panel: Start registers update, enable and disable handlers with
 * uiManager under HOLO_BACK_UI. While updating, left or right flips the highlight between confirm
 * and cancel, A clicks the highlighted button, and B returns to HOLO_NONE_UI. Each button plays a
 * short cutscene before acting: confirm then closes the UI and returns to level choice, while
 * cancel goes back to the main holo UI.
 */
using UnityEngine;
using Slate;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HoloBackUIManager : MonoBehaviour
{
    public HoloUIManager uiManager;

    public Button cancelBtn;
    public Button confirmBtn;

    /// <summary>
    /// True while confirm is the highlighted choice; Awake sets it so confirm is the default each
    /// time the component loads.
    /// </summary>
    bool _confirm;

    private void Awake()
    {
        _confirm = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Keyed by state, so uiManager can call the matching handler for HOLO_BACK_UI.
        uiManager.uiUpdateMethods.Add(HoloUIManager.HoloUIState.HOLO_BACK_UI, UpdateBackUI);
        uiManager.uiEnableMethods.Add(HoloUIManager.HoloUIState.HOLO_BACK_UI, EnableBackUI);
        uiManager.uiDisableMethods.Add(HoloUIManager.HoloUIState.HOLO_BACK_UI, DisableBackUI);
    }

    public void UpdateBackUI()
    {
        if (_confirm)
            SelectButton(confirmBtn);
        else
            SelectButton(cancelBtn);

        // With only two buttons, either direction just toggles the choice.
        if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.LEFT) || HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.RIGHT))
            _confirm = !_confirm;

        if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA))
        {
            if (_confirm)
                ClickButton(confirmBtn);
            else
                ClickButton(cancelBtn);
        }

        if (HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNB))
            uiManager.SetState(HoloUIManager.HoloUIState.HOLO_NONE_UI);
    }

    public void EnableBackUI()
    {
        var canvas = GetComponent<Canvas>();
        var uiText = transform.Find("BackText").GetComponent<Text>();
        canvas.enabled = true;

        GameManager.instance.ChangeFont(uiText);
        uiText.text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.WAKEUP_TEXT));
    }

    public void DisableBackUI()
    {
        var canvas = GetComponent<Canvas>();
        canvas.enabled = false;
    }

    public void SelectButton(Button btn)
    {
        btn.Select();
    }

    public void ClickButton(Button btn)
    {
        // A synthetic pointer click runs the button's onClick listeners as a real click would.
        ExecuteEvents.Execute(btn.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    public void onConfirmBtnClick()
    {
        var player = new CutsceneController();
        player.instance("BackYesClick");
        player.PlaySectionAndGetResponse("Intro", AfterBackYesPress);
    }

    void AfterBackYesPress()
    {
        uiManager.DeactivateUI();
        uiManager.SetState(HoloUIManager.HoloUIState.HOLO_NONE_UI);
        GameManager.instance.onBackToChooseLevel();
    }

    public void onCancelBtnClick()
    {
        var player = new CutsceneController();
        player.instance("BackNoClick");
        // When the cutscene responds, HOLO_MAIN_UI is passed to uiManager.SetState.
        player.PlaySectionAndGetResponse<HoloUIManager.HoloUIState>("Intro", uiManager.SetState, HoloUIManager.HoloUIState.HOLO_MAIN_UI);
    }
}
