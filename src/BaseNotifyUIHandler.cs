/*
 * A fading notification. ShowUI blocks input through ClickManager and fades the CanvasGroup in,
 * then after durationTime enables the full-panel hide button. Clicking that button fades out,
 * re-enables input and destroys the object. OnDestroy also re-enables input, so control comes back
 * even if the object is destroyed mid-fade. Subclasses hook the two completion callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseNotifyUIHandler : BaseUIHandler
{
    public Text title;
    public CanvasGroup canvasGroup;
    public Button hideButton;
    public float fadeInTime;
    public float durationTime;
    public float fadeOutTime;

    protected override void InitUI()
    {
        title = transform.Find("Text").GetComponent<Text>();

        canvasGroup = GetComponent<CanvasGroup>();
        // Starting at alpha 0 keeps the panel invisible until ShowUI fades it in.
        canvasGroup.alpha = 0.0f;

        hideButton = transform.Find("Panel").GetComponent<Button>();
        // The panel button stays disabled until the display time has passed, so an early tap
        // cannot cut the notification short.
        hideButton.enabled = false;
        hideButton.onClick.AddListener(HideUI);
    }

    public override void InitData(NewUIManager.UIConfig data)
    {
        title.text = data.titleText;
        fadeInTime = data.fadeInTime;
        durationTime = data.durationTime;
        fadeOutTime = data.fadeOutTime;
    }

    public override void ShowUI()
    {
        ClickManager.Instance.DisableControl();
        StartCoroutine(PlayFadeInAnimation(fadeInTime, OnShowUICompleted));
    }

    public override void HideUI()
    {
        // Disabling the button first stops repeated clicks from starting a second fade-out.
        hideButton.enabled = false;
        StartCoroutine(PlayFadeOutAnimation(fadeOutTime, OnHideUICompleted));
    }

    public override void DestroyUI()
    {
        Destroy(this.gameObject);
    }

    public virtual void OnShowUICompleted()
    {
        StartCoroutine(WaitForSecondsToEnableClick(durationTime));
    }

    public virtual void OnHideUICompleted()
    {
        ClickManager.Instance.EnableControl();
        DestroyUI();
    }

    IEnumerator PlayFadeInAnimation(float time, System.Action callback)
    {
        canvasGroup.alpha = 0;
        float timer = 0;
        // Alpha rises by deltaTime/time each frame; time 0.5 gives speed 2, so a 16 ms frame adds
        // about 0.033. The assignment after the loop snaps alpha to exactly 1, since the last step
        // can overshoot.
        float speed = 1.0f / time;
 
        while (timer <= time)
        {
            float delta = Time.deltaTime;
            canvasGroup.alpha += delta * speed;
            timer += delta;
            yield return new WaitForEndOfFrame();
        }
        canvasGroup.alpha = 1;

        if (callback != null)
            callback();
    }

    IEnumerator WaitForSecondsToEnableClick(float time)
    {
        float timer = 0;

        while (timer <= time)
        {
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        hideButton.enabled = true;
    }

    IEnumerator PlayFadeOutAnimation(float time, System.Action callback)
    {
        canvasGroup.alpha = 1;
        float timer = 0;
        float speed = 1.0f / time;

        while (timer <= time)
        {
            float delta = Time.deltaTime;
            canvasGroup.alpha -= delta * speed;
            timer += delta;
            yield return new WaitForEndOfFrame();
        }
        canvasGroup.alpha = 0;

        if (callback != null)
            callback();
    }
   

    private void OnDestroy()
    {
        ClickManager.Instance.EnableControl();
    }
}
