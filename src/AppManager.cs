/// <summary>
/// The app-wide enums: the map section played and the first-open progress, both kept through
/// SaveLoadManager (PlaySection, FirstOpenFlag).
/// </summary>
public static class AppManager
{
    public enum SECTION
    {
        BASE = 0,   // the base levels' board
        DLC = 1     // the DLC levels' map
    }

    // 1 (saved by StartAniController on the first launch) is moved to 2 by LevelSelectEvent, and
    // 2 to 3 by LevelSelectManager once the map is shown.
    public enum FIRSTOPENFLAG
    {
        INIT = 0,
        OPENAFTERQUESTION = 2,
        AFTERFINDPANEL = 3
    }
}
