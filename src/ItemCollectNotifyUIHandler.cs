/*
 * Shows an item collect notice whose title font is swapped for Thai or Russian, and which hides
 * itself once it has stayed up for durationTime of accumulated frame time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemCollectNotifyUIHandler:BaseNotifyUIHandler{
    public string language;

    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        title.text = data.titleText;
        Font language_font = null;
        // Other languages keep the title's current font, because language_font stays null.
        if (language == NewUIManager.UILANGUAGE.THAI)
        {
            language_font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        }else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
        {
            language_font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);
        }
        if (language_font!=null)
        {
            title.font = language_font;
        }

        fadeInTime = 0.5f;
        durationTime = 0.5f;
        fadeOutTime = 1;
    }

    public override void OnShowUICompleted()
    {
        StartCoroutine(WaitForSecondsToAutoHide(durationTime));
    }

    IEnumerator WaitForSecondsToAutoHide(float time)
    {
        float timer = 0;
        // The check uses <=, so at least one frame passes even with zero time; with 0.5, the UI
        // hides once deltaTime sums past 0.5.
        while (timer <= time)
        {
            timer+=Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        HideUI();
    }
}
