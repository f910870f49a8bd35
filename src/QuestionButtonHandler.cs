/*
 * Shows a help button whose canvas stays hidden until the login manager has settled the question
 * URL, and opens that URL in a web view when the button is clicked. InitUI hides the canvas and
 * wires the click, and ShowUI starts the polling coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using BrivoRix.Unity3d;
using UnityEngine;
using UnityEngine.UI;

public class QuestionButtonHandler : BaseUIHandler
{
    public Canvas      canvas;
    public Button      questionButton;
    protected override void InitUI()
    {
        canvas = GetComponent<Canvas>();
        canvas.enabled = false;
        questionButton = transform.Find("question/Button").GetComponent<Button>();
        questionButton.onClick.AddListener(OnQuestionButtonClick);
    }

    public override void DestroyUI()
    {
        Object.Destroy(gameObject);
    }

    public override void HideUI()
    {
        canvas.enabled = false;
    }

    public override void InitData(NewUIManager.UIConfig data)
    {
        
    }

    public override void ShowUI()
    {
        StartCoroutine(PollWhetherToShowUI());
    }

    IEnumerator PollWhetherToShowUI()
    {
        // Waits one frame at a time while the URL still holds the placeholder text; once it
        // changes, an empty URL leaves the button hidden.
        while (LoginManager.Instance.questionUrl == "not determined")
        {
            yield return new WaitForEndOfFrame();
        }

        if (LoginManager.Instance.questionUrl != string.Empty)
        {
            canvas.enabled = true;
        }
    }

    void OnQuestionButtonClick()
    {
        SdkU3d.ntOpenWebView(LoginManager.Instance.questionUrl);
    }
}
