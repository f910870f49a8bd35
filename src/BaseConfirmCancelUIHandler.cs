/*
 * A confirm/cancel dialog. Each button plays its cutscene section through NewGameManager, and when
 * the cutscene responds the matching virtual After handler runs. By default that handler hides the
 * dialog, and hiding destroys the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseConfirmCancelUIHandler : BaseUIHandler
{
    public Text title;
    public Button cancelButton;
    public Button confirmButton;
    public Canvas canvas;

    protected override void InitUI()
    {
        // InitUI expects children named Text, Cancel and Confirm; a missing one makes Find return
        // null and the following GetComponent call throw.
        title = transform.Find("Text").GetComponent<Text>();

        cancelButton = transform.Find("Cancel").GetComponent<Button>();
        cancelButton.onClick.AddListener(OnCancelButtonClick);

        confirmButton = transform.Find("Confirm").GetComponent<Button>();
        confirmButton.onClick.AddListener(OnConfirmButtonClick);

        canvas = GetComponent<Canvas>();
    }

    public override void InitData(NewUIManager.UIConfig data)
    {
        title.text = data.titleText;
    }

    public override void ShowUI()
    {
        this.canvas.enabled = true;
    }

    public override void HideUI()
    {
        DestroyUI();
    }

    public override void DestroyUI()
    {
        Destroy(this.gameObject);
    }

    void OnCancelButtonClick()
    {
        NewGameManager.PlayCutsceneAndGetResponse("PDCancleButtonClick", "Intro", AfterCancelButtonClick);
    }

    /// <summary>
    /// Subclasses override this to act on cancel; calling base keeps the dialog closing.
    /// </summary>
    protected virtual void AfterCancelButtonClick()
    {
        HideUI();
    }

    void OnConfirmButtonClick()
    {
        NewGameManager.PlayCutsceneAndGetResponse("PDConfirmButtonClick", "Intro", AfterConfirmButtonClick);
    }

    protected virtual void AfterConfirmButtonClick()
    {
        HideUI();
    }
}
