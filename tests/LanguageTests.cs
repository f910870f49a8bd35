// Language: Arabic UI text is shaped when Arabic is the saved language.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests : World
{
    [Fact]
    public void ArabicTextShapesItsTextWhenTheLanguageIsArabic()
    {
        SaveLoadManager.Instance.Language.Save(NewUIManager.UILANGUAGE.ARABIC);
        GameObject label = new GameObject("label");
        Text text = label.AddComponent<Text>();
        text.text = "سلام";

        label.AddComponent<ArabicText>();

        // Joined presentation forms, in display order (right to left reversed).
        Assert.Equal("\uFEE1\uFEFC\uFEB3", text.text);

        text.text = "باب";
        Frames(1);
        Assert.Equal("\uFE8E\uFE91", text.text.Substring(1));
    }
}
