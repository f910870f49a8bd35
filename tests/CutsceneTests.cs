// Visual effects: LittleGirlCutsceneController's idle loop on blank cutscenes: idle,
// a puzzled clip after 10 to 15 s, idle again; a shock overrides both; a section played through it
// and stopped hands back to idle.
using Slate;
using UnityEngine;
using Xunit;

public class CutsceneTests : World
{
    static Cutscene Placeholder(string name)
    {
        return new GameObject(name).AddComponent<Cutscene>();
    }

    [Fact]
    public void LittleGirlIdlesIsPuzzledAndAShockOverridesIt()
    {
        Cutscene idle = Placeholder("LittleGirlIdleCutscene");
        Cutscene doubt = Placeholder("LittleGirlDoubtCutscene");
        Cutscene shock = Placeholder("LittleGirlShockCutscene");
        new GameObject("LittleGirl").AddComponent<LittleGirlCutsceneController>();

        // Idle plays every frame until the wait runs out, then the puzzled clip replaces it.
        Frames(1);
        while (!doubt.isActive && Time.time < 16f)
        {
            Assert.True(idle.isActive);
            Frames(1);
        }
        Assert.InRange(Time.time, 10f, 15.1f);
        Assert.False(idle.isActive);

        // The puzzled clip ends on the next frame and idle takes over again.
        Frames(1);
        Assert.False(doubt.isActive);
        Assert.True(idle.isActive);

        // A second puzzled clip comes; a shock then stops it and idle stays off until the shock ends.
        while (!doubt.isActive && Time.time < 32f) Frames(1);
        Assert.True(doubt.isActive);
        LittleGirlCutsceneController.GetInstance().PlayLittleGirlShock();
        Assert.False(doubt.isActive);
        Assert.True(shock.isActive);
        while (shock.isActive && Time.time < 40f)
        {
            Assert.False(idle.isActive || doubt.isActive);
            Frames(1);
        }
        Assert.True(idle.isActive);
        Assert.False(doubt.isActive);
    }

    [Fact]
    public void TheControllerFoundBeforeItsStartPlaysASectionAndStopGoesBackToIdle()
    {
        Cutscene idle = Placeholder("LittleGirlIdleCutscene");
        Placeholder("LittleGirlDoubtCutscene");
        Placeholder("LittleGirlShockCutscene");
        Cutscene talk = Placeholder("LittleGirlTalkCutscene");
        talk.length = 5f;
        LittleGirlCutsceneController girl = new GameObject("LittleGirl").AddComponent<LittleGirlCutsceneController>();
        Assert.Same(girl, LittleGirlCutsceneController.GetInstance());

        Frames(1);
        girl.instance("LittleGirlTalkCutscene");
        girl.PlayOnlyOneSection("Intro");
        Frames(2);
        Assert.False(idle.isActive);
        girl.Stop();
        Frames(1);
        Assert.False(talk.isActive);
        Assert.True(idle.isActive);
    }
}
