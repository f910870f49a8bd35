/*
 * Plays a level's end subtitles. A DLC intro animation runs first, then each subtitle line fades
 * in in turn, then the whole group fades out and the object destroys itself. InitData fills the
 * Text slots from the per-language table for the current level and builds one callback per line.
 * Each callback starts the next line's fade, except the last, which starts the fade-out. ShowUI
 * starts the intro animation. When it completes, the canvas group is revealed, the first line
 * begins fading and the game is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EndSubtitleUIHandler : BaseUIHandler
{
    #region 数据的定义
    public CanvasGroup canvasGroup;
    public List<Text> subtitleTexts;
    public List<float> fadeInTime;
    public float fadeOutTime;
    public string language;
    /// <summary>
    /// Index of the line now fading in. It starts at -1 because PlayFadeIn increments it before
    /// use.
    /// </summary>
    private int _index;
    /// <summary>
    /// The callback at position i runs when line i has finished fading in.
    /// </summary>
    private List<Action> _callbacks;
    #endregion

    #region 重载的方法
    protected override void InitUI()
    {
        // Keeps the object alive across scene loads; it removes itself only through DestroyUI.
        DontDestroyOnLoad(gameObject);
        _index = -1;
        _callbacks = new List<Action>();
        canvasGroup = GetComponent<CanvasGroup>();
        // Everything stays invisible until the intro animation completes.
        canvasGroup.alpha = 0;
        subtitleTexts = new List<Text>();
        int index = 0;
        Transform txt;

        // Collects TextObj0, TextObj1 and so on under Subtitles, stopping at the first missing
        // index. With TextObj0 to TextObj2 present, this gives three slots.
        while ((txt = transform.Find("Subtitles/TextObj" + index)) != null)
        {
            subtitleTexts.Add(txt.Find("Text").GetComponent<Text>());
            index++;
        }
    }

    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        Font font;

        if (language == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED)
        {
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.HYXiaoLiShuJ);
        }
        else if (language == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
        {
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.DFPYuanW5GB);
        }
        else if (language == NewUIManager.UILANGUAGE.THAI)
        {
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        }
        else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
        {
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);
        }
        else
        {
            // Any language not listed uses the same font as traditional Chinese.
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.DFPYuanW5GB);
        }

        List<string> subtitles = GameData.GameDataParser.GetValue<List<string>>("Subtitle_" + language + "_Data", NewGameManager.instance.curLevel, "endSubtitles");
        fadeInTime = GameData.GameDataParser.GetValue<List<float>>("Subtitle_" + language + "_Data", NewGameManager.instance.curLevel, "endSubtitlesTime");
        // Only lines that have both a Text slot and a fade time are used. With four slots and
        // three times, three lines play and the fourth slot is left unchanged.
        int len = Math.Min(subtitleTexts.Count, fadeInTime.Count);

        for (int i = 0; i < len; i++)
        {
            if (language == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || language == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
            {
                // Chinese text is split into one character per line to read vertically, so "你好"
                // becomes "你\n好".
                subtitleTexts[i].text = string.Join("\n", subtitles[i].ToCharArray().Select(c => c.ToString()).ToArray());

            }
            else
            {
                subtitleTexts[i].text = subtitles[i];
            }

            subtitleTexts[i].font = font;

            // With len 3 the callbacks are PlayFadeIn, PlayFadeIn and OnShowUICompleted, so the
            // third line ends the sequence.
            if (i == len - 1)
            {
                _callbacks.Add(OnShowUICompleted);
            }
            else
            {
                _callbacks.Add(PlayFadeIn);
            }
        }

        // The fade-out always lasts one second.
        fadeOutTime = 1;
    }

    public override void ShowUI()
    {
        NewUIManager.instance.LoadDLCSubtitleAni();
        DlcSubTitleAni._instance.PlayFadeInAni(OnPlayFadeInAniCompleted);
    }

    public override void HideUI()
    {
        StartCoroutine(PlayFadeOutAnimation(fadeOutTime, OnHideUICompleted));
    }

    public override void DestroyUI()
    {
        Destroy(gameObject);
    }
    #endregion

    #region 回调方法
    private void OnShowUICompleted()
    {
        HideUI();
    }

    private void OnHideUICompleted()
    {
        DestroyUI();
    }

    private void OnPlayFadeInAniCompleted()
    {
        DlcSubTitleAni._instance.Destroy();
        // The group becomes visible here, and LoadGame starts while the first line is fading in.
        canvasGroup.alpha = 1;
        PlayFadeIn();
        NewGameManager.instance.LoadGame();
    }
    #endregion

    #region 实现方法
    private void PlayFadeIn()
    {
        // Advances first, then fades that line with its matching callback, which chains the
        // sequence forward.
        _index++;
        StartCoroutine(PlayFadeInAnimation(subtitleTexts[_index], fadeInTime[_index], _callbacks[_index]));
    }
    #endregion

    #region 协同动画
    private IEnumerator PlayFadeInAnimation(Text text, float time, Action callback)
    {
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        float alpha = 0;
        float timer = 0;
        // Alpha rises at 1/time per second, so a 2-second fade adds 0.5 per second. The loop runs
        // while timer <= time, so alpha can pass 1 on the last frame.
        float speed = 1 / time;

        while (timer <= time)
        {
            float delta = Time.deltaTime;
            alpha += delta * speed;
            timer += delta;

            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
            yield return new WaitForEndOfFrame();
        }

        // Sets alpha to exactly 1 before the callback runs.
        text.color = new Color(text.color.r, text.color.g, text.color.b, 1);

        if (callback != null)
        {
            callback();
        }
    }

    private IEnumerator PlayFadeOutAnimation(float time, Action callback)
    {
        canvasGroup.alpha = 1;
        float timer = 0;
        float speed = 1 / time;

        while (timer <= time)
        {
            float delta = Time.deltaTime;
            canvasGroup.alpha -= delta * speed;
            timer += delta;
            yield return new WaitForEndOfFrame();
        }

        // Sets alpha to exactly 0 before the callback, which destroys the object, runs.
        canvasGroup.alpha = 0;

        if (callback != null)
        {
            callback();
        }
    }
    #endregion
}
