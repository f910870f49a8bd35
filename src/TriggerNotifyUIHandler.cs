/*
 * Shows the fixed cannot-trigger notice in the saved language, switching to a Thai or Russian font
 * where needed. The timings are fixed and ignore the passed config. Once the fade-in completes, it
 * waits durationTime and then calls HideUI without outside help.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TriggerNotifyUIHandler : BaseNotifyUIHandler
{
    public string language;

    // init data
    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        title.text = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_CANNOT_TRIGGER), language);
        Font curLanguageFont = null;
        if (language == NewUIManager.UILANGUAGE.THAI)
        {
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        }
        else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
        {
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);
        }
        // Other languages keep the title's existing font.
        if (curLanguageFont != null)
        {
            title.font = curLanguageFont;
        }
        fadeInTime = 0.5f;
        durationTime = 0.5f;
        fadeOutTime = 1f;
    }

    // wait for time and then hide
    IEnumerator WaitForSecondsToAutoHide(float time)
    {
        float timer = 0f;

        // Stops once timer exceeds time, so with durationTime 0.5 the notice holds for at least
        // half a second plus up to one frame.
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
        StartCoroutine(WaitForSecondsToAutoHide(durationTime));
    }
}
