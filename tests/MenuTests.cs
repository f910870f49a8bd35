// The in-level menus (TestScript in the base game, NewMenuBarUIManager in the DLC)
// as a player uses them, with the host's button line, and the language chosen in the settings or,
// on a first run, by the system.
using ArabicSupport;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    static TestScript Menu
    {
        // The mainUI is looked up again on each read, so no reference is carried from one loaded
        // level to the next.
        get { return GameManager.instance.UIObj.transform.Find("mainUI").GetComponent<TestScript>(); }
    }

    // Presses a button of the level's menu (ui: the DLC's is CESUI) once it shows (from the next
    // frame on, as a menu just made starts then): its canvas on and, in the list, the list open.
    void Press(string path, string ui = "UI(Clone)")
    {
        // The leading frame skips the frame in which a freshly made menu starts.
        Frames(1);
        // The button counts as shown when it exists and its parent canvas is enabled; a button
        // inside ListLayer also needs ListCancelLayer to exist, which marks the list as open.
        Until(() =>
        {
            GameObject button = GameObject.Find(ui + "/" + path);
            return button != null && button.GetComponentInParent<Canvas>().enabled
                && (!path.StartsWith("mainUI/ListLayer/") || GameObject.Find(ui + "/mainUI/ListCancelLayer") != null);
        });
        // The frame before the press and the three after it let the click land and its handlers
        // run before the caller checks anything.
        Frames(1);
        Player.Add("button " + ui + "/" + path);
        Frames(3);
    }

    [Fact]
    public void BackToTheMapFromALevelAsksFirst()
    {
        Enter(1);
        Press("mainUI/ListBtn");
        Press("mainUI/ListLayer/backBtn");
        // No closes BackUI and leaves the scene as it was; the second pass answers Yes and returns
        // to the home scene.
        Press("BackUI/No");
        Assert.False(Menu.backCanvas.gameObject.activeSelf);
        Assert.Equal(Level(1), SceneManager.GetActiveScene().name);

        Press("mainUI/ListBtn");
        Press("mainUI/ListLayer/backBtn");
        Press("BackUI/Yes");
        Until(() => SceneManager.GetActiveScene().name == Scenes.Home);
        Until(() => GameObject.Find("root/level_100/base/board/LevelItem1") != null);
    }

    [Fact]
    public void BackToTheMapFromADlcLevelAsksFirst()
    {
        EnterDlc(1);
        Press("mainUI/ListBtn", "CESUI");
        Press("mainUI/ListLayer/backBtn", "CESUI");
        Press("BackUI/No", "CESUI");
        // The DLC's back dialog is checked by its canvas being off, not by its object being
        // inactive.
        Assert.False(GameObject.Find("CESUI/BackUI").GetComponent<Canvas>().enabled);
        Assert.Equal(DlcLevel(1), SceneManager.GetActiveScene().name);

        Press("mainUI/ListBtn", "CESUI");
        Press("mainUI/ListLayer/backBtn", "CESUI");
        Press("BackUI/Yes", "CESUI");
        Until(() => SceneManager.GetActiveScene().name == Scenes.Home);
        // The map's scan runs again; once it has found the plane the player taps Home.
        Until(() =>
        {
            // HomeButton is fetched on each poll because the home scene is loaded anew; it is
            // pressed only once its effect is active, and polling stops when the DLC map's first
            // selector exists.
            Home = Object.FindObjectOfType<HomeButton>();
            if (Home != null && Home._chixuEffect.activeSelf) Home.HomePress();
            return GameObject.Find("root/level_100/dlc/dlcMap/LevelItem1") != null;
        });
    }

    [Fact]
    public void ResetRestartsTheStepsVolumeStopsAtNoughtAndThreeLanguageWrapsEscapeClosesThePanelFirst()
    {
        Enter(3);
        Trigger(3, 1);
        // After step 1 is triggered the percentage reads -1; the reset passes through
        // LOADING_LEVEL and then STARTING_LEVEL, after which the value no longer reads -1.
        Assert.Equal(-1f, GameManager.instance.onCalEffectPercent(1));
        Press("mainUI/ListBtn");
        Press("mainUI/ListLayer/resetBtn");
        Press("ResetUI/Yes");
        Until(() => GameManager.instance.gameState == GameManager.GameState.LOADING_LEVEL);
        Until(() => GameManager.instance.gameState == GameManager.GameState.STARTING_LEVEL);
        Assert.NotEqual(-1f, GameManager.instance.onCalEffectPercent(1));

        Press("mainUI/ListBtn");
        Press("mainUI/ListLayer/settingBtn");
        // Four Left presses reach a volume of 0 and it stays there; four Right presses then come
        // back only to 0.99.
        for (int i = 0; i < 4; i++) Press("SettingUI/MusicSetting/Left");
        Assert.Equal(0f, AudioListener.volume);
        for (int i = 0; i < 4; i++) Press("SettingUI/MusicSetting/Right");
        Assert.Equal(0.99f, AudioListener.volume, 4);
        Text language = Menu.settingCanvas.transform.Find("LanguageSetting/Text").GetComponent<Text>();
        string thai = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.LANGUAGE_TEXT, "Thai"));
        Press("SettingUI/LanguageSetting/Left");
        Assert.Equal(thai, language.text);
        // Starting from Thai, 13 Right presses come back to Thai, so the language list wraps with
        // a period that divides 13, and Thai text keeps the Thai font.
        for (int i = 0; i < 13; i++) Press("SettingUI/LanguageSetting/Right");
        Assert.Equal(thai, language.text);
        Assert.Equal(GameManager.instance.thaiFont, language.font);

        // The first Escape only closes the settings panel and leaves the volume alone; the next
        // Escape does not quit, and the one after it does.
        Player.Add("Escape");
        Frames(2);
        Assert.False(Menu.settingCanvas.enabled);
        Assert.Equal(0.99f, AudioListener.volume, 4);
        Player.Add("Escape");
        Frames(2);
        Assert.False(Engine.QuitRequested);
        Player.Add("Escape");
        Frames(2);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ALanguageChosenInSettingsRetextsTheMenuAndTheNextCaption()
    {
        Enter(1);
        Press("mainUI/ListBtn");
        Press("mainUI/ListLayer/settingBtn");
        // Two Left presses from the start land on Arabic, and Confirm stores it as the game's
        // language.
        Press("SettingUI/LanguageSetting/Left");
        Press("SettingUI/LanguageSetting/Left");
        Press("SettingUI/Confirm");
        Assert.Equal("Arabic", GameManager.instance.language);

        Press("mainUI/ListBtn");
        Press("mainUI/ListLayer/backBtn");
        Frames(1);
        string back = GameManager.instance.ProcessString(GameManager.instance.SetUIText(GameManager.UIText.WAKEUP_TEXT));
        // The expected text goes through ArabicFixer.Fix, because Arabic text is shaped before it
        // is shown.
        Assert.Equal(ArabicFixer.Fix(back), Menu.backText.text);
        Press("BackUI/No");
        Trigger(1, 1);
        Until(() => GameObject.Find("EndSubtitle(Clone)/Texts/Text0") != null);
        Text caption = GameObject.Find("EndSubtitle(Clone)/Texts/Text0").GetComponent<Text>();
        // The caption is read only after it has text and one more frame has run, so the comparison
        // sees the final shaped string.
        Until(() => caption.text.Length > 0);
        Frames(1);
        string end = GameManager.instance.ProcessString(GameManager.instance.SetSubtitleText()["subtitle1"]);
        Assert.Equal(ArabicFixer.Fix(end), caption.text);
    }

    [Fact]
    public void AFirstRunInAnUnsupportedSystemLanguageRunsInEnglish()
    {
        // On a first run with this system language, the game's language in memory and the saved
        // one both come out as English.
        Application.systemLanguage = SystemLanguage.Portuguese;
        ToMap();
        Assert.Equal("English", GameManager.instance.language);
        Assert.Equal("English", SaveLoadManager.Instance.Language.Load(""));
    }
}
