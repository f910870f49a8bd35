/*
 * Shows a notice whose text id and timings come from the passed config, and hides it without
 * outside help after the hold time. InitUI wires up the child Text, the CanvasGroup and the Panel
 * button, and keeps the object alive across scene loads. Once showing completes, OnShowUICompleted
 * starts a wait counted frame by frame that ends in HideUI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class RescanNotifyUIHandler : BaseNotifyUIHandler
{
    public string language;

    // init ui
    protected override void InitUI()
    {
        DontDestroyOnLoad(this.gameObject);
        this.title = this.transform.Find("Text").GetComponent<Text>();
        this.canvasGroup = this.GetComponent<CanvasGroup>();
        // Starts fully transparent until it is shown.
        this.canvasGroup.alpha = 0;
        this.hideButton = this.transform.Find("Panel").GetComponent<Button>();
        this.hideButton.enabled = false;
        this.hideButton.onClick.AddListener(this.HideUI);
    }

    // init data
    public override void InitData(NewUIManager.UIConfig data)
    {
        // titleText must be the exact name of a UITEXTTYPE member; otherwise Enum.Parse throws
        // ArgumentException.
        NewUIManager.UITEXTTYPE uiID = (NewUIManager.UITEXTTYPE)System.Enum.Parse(typeof(NewUIManager.UITEXTTYPE), data.titleText);
        if (uiID == NewUIManager.UITEXTTYPE.DISTANCE_TEN_METERS_TEXT)
        {
            // Sorting order 2 draws this canvas above canvases that have a lower order.
            this.gameObject.GetComponent<Canvas>().sortingOrder = 2;
        }
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        title.text = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData((int)uiID), SaveLoadManager.Instance.Language.Load(language));
        Font curLanguageFont = null;
        if (language == NewUIManager.UILANGUAGE.THAI)
        {
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        }
        else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
        {
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);
        }
        if (curLanguageFont != null)
        {
            title.font = curLanguageFont;
        }
        fadeInTime = data.fadeInTime;
        durationTime = data.durationTime;
        fadeOutTime = data.fadeOutTime;
    }

    // wait for seconds and then hide
    IEnumerator WaitForSecondsToHide(float time)
    {
        float timer = 0f;

        // Runs until timer exceeds time, so the wait lasts at least time and up to one frame
        // longer; 0.5 s at 60 fps is roughly 31 frames.
        while (timer <= time)
        {
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        HideUI();
    }

    // on this UI completed show
    public override void OnShowUICompleted()
    {
        StartCoroutine(WaitForSecondsToHide(this.durationTime));
    }
}
