/*
 * Runs the two-page help panel of the holo menu. Start registers update, enable and disable
 * callbacks with uiManager under HOLO_HELP_UI, and the update callback turns logical button
 * presses into synthetic clicks on the panel's buttons. Every enable opens page one. Each page
 * switch shows one page and the arrow that leads to the other, then refreshes that page's fonts
 * and texts from GameManager. B leaves straight to HOLO_NONE_UI, while onCancelBtnClick switches
 * to HOLO_MAIN_UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HoloHelpUIManager : MonoBehaviour
{
    public HoloUIManager uiManager;
    public Button cancelBtn;
    public Button leftBtn;
    public Button rightBtn;
    
    void Start()
    {
        // uiManager must be assigned before Start runs, or these registrations throw a
        // NullReferenceException.
        uiManager.uiUpdateMethods.Add(HoloUIManager.HoloUIState.HOLO_HELP_UI, UpdateHelpUI);
        uiManager.uiEnableMethods.Add(HoloUIManager.HoloUIState.HOLO_HELP_UI, EnableHelpUI);
        uiManager.uiDisableMethods.Add(HoloUIManager.HoloUIState.HOLO_HELP_UI, DisableHelpUI);
    }

    public void UpdateHelpUI()
    {
        // The activeInHierarchy checks tie the keys to the visible arrows. On page one the Left
        // arrow is hidden, so LEFT does nothing, and on page two RIGHT does nothing.
        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.LEFT) && leftBtn.gameObject.activeInHierarchy)
        {
            ClickButton(leftBtn);
        }
        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.RIGHT) && rightBtn.gameObject.activeInHierarchy)
        {
            ClickButton(rightBtn);
        }
        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA))
        {
            ClickButton(cancelBtn);
        }
        if(HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNB))
        {
            // B closes the help UI outright rather than going through cancelBtn.
            uiManager.SetState(HoloUIManager.HoloUIState.HOLO_NONE_UI);
        }
    }

    public void EnableHelpUI()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.enabled = true;
        // Resets to page one on every enable, so the panel never reopens on page two.
        onLeftBtnClick();
    }

    public void DisableHelpUI()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.enabled = false;
    }

    public void ClickButton(Button btn)
    {
        // Sends a synthetic pointer click through the EventSystem, so the button's own click
        // handling and listeners run as they would for a tap.
        ExecuteEvents.Execute (btn.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    public void onCancelBtnClick()
    {
        uiManager.SetState(HoloUIManager.HoloUIState.HOLO_MAIN_UI);
    }

    public void onLeftBtnClick()
    {
        // Paths are relative to this transform. If a child is renamed, Find returns null and the
        // next call throws.
        transform.Find("Canvas/Page1").gameObject.SetActive(true);
        transform.Find("Canvas/Page2").gameObject.SetActive(false);
        transform.Find("Canvas/Right").gameObject.SetActive(true);
        transform.Find("Canvas/Left").gameObject.SetActive(false);

        // Each label first gets GameManager's font, then its text from SetUIText passed through
        // ProcessString, so the texts are rebuilt on every page switch.
        GameManager.instance.ChangeFont(transform.Find("Canvas/Page1/Title").GetComponent<Text>());
        GameManager.instance.ChangeFont(transform.Find("Canvas/Page1/Step1/Text").GetComponent<Text>());
        GameManager.instance.ChangeFont(transform.Find("Canvas/Page1/Step2/Text").GetComponent<Text>());


        transform.Find("Canvas/Page1/Title").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.PROJECTION_HELP_TITLE_TEXT));
        transform.Find("Canvas/Page1/Step1/Text").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.PROJECTION_HELP_STEP1_TEXT));
        transform.Find("Canvas/Page1/Step2/Text").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.PROJECTION_HELP_STEP2_TEXT));
    }

    public void onRightBtnClick()
    {

        // Mirror of onLeftBtnClick: shows page two and the Left arrow, and hides page one and the
        // Right arrow.
        transform.Find("Canvas/Page1").gameObject.SetActive(false);
        transform.Find("Canvas/Page2").gameObject.SetActive(true);
        transform.Find("Canvas/Right").gameObject.SetActive(false);
        transform.Find("Canvas/Left").gameObject.SetActive(true);

        GameManager.instance.ChangeFont(transform.Find("Canvas/Page2/Title").GetComponent<Text>());
        GameManager.instance.ChangeFont(transform.Find("Canvas/Page2/Step1/Text").GetComponent<Text>());
        GameManager.instance.ChangeFont(transform.Find("Canvas/Page2/Step2/Text").GetComponent<Text>());

        transform.Find("Canvas/Page2/Title").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.TIPS_HELP_TITLE_TEXT));
        transform.Find("Canvas/Page2/Step1/Text").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.TIPS_HELP_STEP1_TEXT));
        transform.Find("Canvas/Page2/Step2/Text").GetComponent<Text>().text = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.TIPS_HELP_STEP2_TEXT));
    }
}
