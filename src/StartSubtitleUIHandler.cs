/*
 * Shows the level's start title and subtitles, then hands over to the DLC subtitle animation and
 * starts the game. ShowUI waits until neither end-subtitle UI is open and no DlcSubTitleAni
 * exists, then fades FadeGroup in over fadeInTime. The end of that fade calls HideUI, which fades
 * HideGroup out over fadeOutTime. The hide callback hides Panel, calls LoadDLCSubtitleAni and
 * plays DlcSubTitleAni's fade-out, and the end of that fade-out sets GAME_START before destroying
 * the animation and this object. InitData writes into the Text slots that InitUI looks up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StartSubtitleUIHandler : BaseUIHandler
{
    public Canvas canvas;
    public CanvasGroup hideGroup;
    public CanvasGroup fadeGroup;
    public Text titleText;
    public List<Text> subtitleTexts;
    public GameObject panel;
    public float fadeInTime;
    public float fadeOutTime;
    public string language;

    // destroy this ui
    public override void DestroyUI()
    {
        Destroy(this.gameObject);
    }

    // hide this ui
    public override void HideUI()
    {
        StartCoroutine(PlayFadeOutAnimation(this.fadeOutTime, this.OnHideUICompleted));
    }

    // init ui
    protected override void InitUI()
    {
        this.canvas = this.GetComponent<Canvas>();
        this.canvas.enabled = true;
        this.hideGroup = this.transform.Find("HideGroup").GetComponent<CanvasGroup>();
        this.fadeGroup = this.transform.Find("HideGroup/FadeGroup").GetComponent<CanvasGroup>();
        this.titleText = this.transform.Find("HideGroup/FadeGroup/Title").GetComponent<Text>();
        this.panel = this.transform.Find("Panel").gameObject;
        this.subtitleTexts = new List<Text>();
        int index = 0;
        Transform temp;
        // Collects TextObj0, TextObj1 and so on in order, and stops at the first missing index, so
        // a gap leaves out every later slot.
        while ((temp = this.transform.Find("HideGroup/FadeGroup/Subtitles/TextObj" + index)) != null)
        {
            this.subtitleTexts.Add(temp.Find("Text").GetComponent<Text>());
            ++index;
        }
    }

    // init data
    public override void InitData(NewUIManager.UIConfig data)
    {
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        Font curLanguageFont;
        if (language == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED)
        {
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.HYXiaoLiShuJ);
        }
        else if (language == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
        {
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.DFPYuanW5GB);
        }
        else if (language == NewUIManager.UILANGUAGE.THAI)
        {
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        }
        else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
        {
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);
        }
        else
        {
            // Any other language uses the same font as traditional Chinese.
            curLanguageFont = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.DFPYuanW5GB);
        }

        // The table name is built from the language, and its rows are keyed by the current level.
        this.titleText.text = GameData.GameDataParser.GetValue<string>("Subtitle_" + language + "_Data", NewGameManager.instance.curLevel, "stageName");
        List<string> subtitleTexts = GameData.GameDataParser.GetValue<List<string>>("Subtitle_" + language + "_Data", NewGameManager.instance.curLevel, "startSubtitles");
        // Only the first entry of startSubtitlesTime is used, as the fade-in length; an empty list
        // throws.
        fadeInTime = GameData.GameDataParser.GetValue<List<float>>("Subtitle_" + language + "_Data", NewGameManager.instance.curLevel, "startSubtitlesTime")[0];
        titleText.font = curLanguageFont;
        // Fills only as many slots as both lists have; any extra lines or extra slots are left as
        // they are.
        for (int i = 0; i < System.Math.Min(this.subtitleTexts.Count, subtitleTexts.Count); i++)
        {
            if (language == NewUIManager.UILANGUAGE.CHINESESIMPLIFIED || language == NewUIManager.UILANGUAGE.CHINESETRADITIONAL)
            {
                // Chinese lines are laid out vertically, with each character on its own line, so
                // abc would become a, b and c on three lines.
                this.subtitleTexts[i].text = string.Join("\n", subtitleTexts[i].ToCharArray().Select(c => c.ToString()).ToArray());
            }
            else
            {
                this.subtitleTexts[i].text = subtitleTexts[i];
            }
            this.subtitleTexts[i].font = curLanguageFont;
        }
        fadeOutTime = 1f;
    }

    // show this ui
    public override void ShowUI()
    {
        StartCoroutine(PollToShowUI());
    }
    private void OnShowUICompleted()
    {
        // There is no hold between fade-in and fade-out; the fade-out starts as soon as the
        // fade-in ends.
        HideUI();
    }
    private void OnHideUICompleted()
    {
        this.panel.SetActive(false);
        NewUIManager.instance.LoadDLCSubtitleAni();
        DlcSubTitleAni._instance.PlayFadeOutAni(this.OnPlayFadeOutAniCompleted);
    }
    private void OnPlayFadeOutAniCompleted()
    {
        NewGameManager.instance.SetGameState(NewGameManager.GameState.GAME_START);
        DlcSubTitleAni._instance.Destroy();
        DestroyUI();
    }

    private void PlayFadeIn()
    {
        StartCoroutine(PlayFadeInAnimation(this.fadeInTime, this.OnShowUICompleted));
    }

    private IEnumerator PlayFadeInAnimation(float time, System.Action callback)
    {
        this.fadeGroup.alpha = 0f;
        float timer = 0f;
        // Alpha rises by delta / time each frame, so with time 1 and 0.25 s frames it goes 0.25,
        // 0.5, 0.75, 1.0. The loop also runs when timer equals time, and uneven frames can
        // overshoot or fall short, so the value is set to exactly 1 afterwards.
        float speed = 1f / time;

        while (timer <= time)
        {
            float delta = Time.deltaTime;
            this.fadeGroup.alpha += delta * speed;
            timer += delta;
            yield return new WaitForEndOfFrame();
        }

        this.fadeGroup.alpha = 1f;
        if (callback != null)
        {
            callback();
        }
    }

    private IEnumerator PlayFadeOutAnimation(float time, System.Action callback)
    {
        this.hideGroup.alpha = 1f;
        float timer = 0;
        // Mirrors the fade-in, but on HideGroup, and ends at exactly 0.
        float speed = 1 / time;
        while (timer <= time)
        {
            float delta = Time.deltaTime;
            this.hideGroup.alpha -= delta * speed;
            timer += delta;
            yield return new WaitForEndOfFrame();
        }
        this.hideGroup.alpha = 0;
        if (callback != null)
        {
            callback();
        }
    }

    private IEnumerator PollToShowUI()
    {
        // DlcSubTitleAni._instance counts as false once it is null or destroyed, through Unity's
        // object-to-bool conversion.
        while (NewUIManager.instance.CheckUI(NewUIManager.UITYPE.UI_END_SUBTITLE_CHINESE) || NewUIManager.instance.CheckUI(NewUIManager.UITYPE.UI_END_SUBTITLE_FOREIGN) || DlcSubTitleAni._instance)
        {
            yield return new WaitForEndOfFrame();
        }
        this.canvas.enabled = true;
        this.hideGroup.alpha = 1f;
        PlayFadeIn();
    }
}
