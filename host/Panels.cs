// The home scene's panels: a blank prefab per UITYPE holding what its handler looks up, the
// handler's name and its UIConfig, a blank Font per UIFONTTYPE, and the subtitle fade prefab.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UITYPE = NewUIManager.UITYPE;

static class Panels
{
    // Fills the home scene's NewUIManager with one entry per UITYPE: a blank prefab (Engine.NewPrefab) holding the
    // children and components its handler looks up, the handler class name, and a UIConfig; and every UIFONTTYPE
    // with a blank Font.
    // Call it inside the scene's Engine.Build, before OnAfterDeserialize copies the lists into the maps.
    // Cutscenes the handlers play by name (found while active, each a blank Slate.Cutscene): the purchase
    // button's PBPurchaseButtonClick and PurchaseButtonNotice stand in the home scene, the one scene that
    // shows it; those of the panels a level may show too ride in their prefabs: LoadingCS (loading),
    // PUICloseButtonClick, PUIPurchaseButtonClick (purchase menu), PDConfirmButtonClick, PDCancleButtonClick
    // (store dialog), as the fade's own two, guochangCutscene and guochangBackCutscene, do.
    public static void Fill(NewUIManager ui)
    {
        ui.UIDataList = new List<NewUIManager.UIDataDictListEntry>();
        Add(ui, UITYPE.UI_PURCHASE_NOTIFY, "PurchaseNotifyUIHandler", Notice);
        Add(ui, UITYPE.UI_PURCHASE_BUTTON, "PurchaseButtonHandler", p =>
            Inactive(With<Button>(WithCanvas(p, true), "purchase/Button"), "purchase/Button/DLC_Buy_Button_Disappear"));
        Add(ui, UITYPE.UI_PURCHASE_MENU, "PurchaseMenuHandler", p =>
        {
            WithCanvas(p, false).AddComponent<CanvasScaler>();
            With<Slate.Cutscene>(p, "PUICloseButtonClick", "PUIPurchaseButtonClick");
            With<Text>(p, "Title", "Banner", "Price", "Purchase/Text", "Recover/Text");
            return With<Button>(p, "Close", "Purchase", "Recover");
        });
        Add(ui, UITYPE.UI_PURCHASE_STORE_DETERMINE, "PurchaseConfirmCancelUIHandler", p =>
            With<Slate.Cutscene>(With<Button>(With<Text>(WithCanvas(p, false), "Text"), "Cancel", "Confirm"),
                "PDConfirmButtonClick", "PDCancleButtonClick"));

        // Chinese and foreign captions share a handler; only the prefabs' layout differed: the
        // Chinese start caption's title stands vertical (its lines the handler puts one character a
        // line), the foreign texts are shaped in Arabic. The slots follow the subtitle tables:
        // subtitle1..6 at the end, loadsubtitle1..4 at the start.
        Add(ui, UITYPE.UI_END_SUBTITLE_CHINESE, "EndSubtitleUIHandler", EndSubtitles);
        Add(ui, UITYPE.UI_END_SUBTITLE_FOREIGN, "EndSubtitleUIHandler", p => Shaped(EndSubtitles(p)));
        Add(ui, UITYPE.UI_START_SUBTITLE_CHINESE, "StartSubtitleUIHandler", StartSubtitles<VerticalText>);
        Add(ui, UITYPE.UI_START_SUBTITLE_FOREIGN, "StartSubtitleUIHandler", p => Shaped(StartSubtitles<Text>(p)));

        Add(ui, UITYPE.UI_LOADING, "LoadingUIHandler", p => With<Slate.Cutscene>(p, "LoadingCS"));
        Add(ui, UITYPE.UI_AUTO_RECOVER_PURCHASE_NOTIFY, "AutoRecoverPurchaseNotifyUIHandler", Notice);
        Add(ui, UITYPE.UI_RECOVER_SUCCESS_NOTIFY, "RecoverSuccessNotifyUIHandler", Notice);
        Add(ui, UITYPE.UI_RECOVER_FAIL_NOTIFY, "RecoverFailNotifyUIHandler", Notice);
        Add(ui, UITYPE.UI_RECOVER_TIMEOUT_NOTIFY, "RecoverTimeoutNotifyUIHandler", Notice);
        Add(ui, UITYPE.UI_COLLECT_BUTTON, "CollectButtonHandler", p =>
        {
            string stars = "Collect/Button/Story_Item_Button_Process/1/xingxing";
            With<Button>(With<Text>(p, "Progress"), "Collect/Button");
            With<Renderer>(With<ParticleSystem>(p, stars), stars);
            return Inactive(p, "Collect/Button/Story_Item_Button_Finished");
        });
        // src -1 opens the gallery at the current level (the map's menu passes its own src 0).
        Add(ui, UITYPE.UI_COLLECT_MENU, "CollectMenuHandler", p =>
        {
            With<Image>(Shaped(With<Text>(WithCanvas(p, false), "Title", "Item", "Desc")), "Image");
            return With<Button>(p, "Close", "Left", "Right");
        }, "", -1);
        Add(ui, UITYPE.UI_COLLECT_NOTIFY, "ItemCollectNotifyUIHandler", Notice);
        Add(ui, UITYPE.UI_PURCHASE_FAIL_NOTIFY, "PurchaseFailNotifyUIHandler", Notice);

        // The rescan notice and both distance notices (UnityARCameraManager) share RescanNotifyUIHandler,
        // the one notice that takes its text (a UITEXTTYPE name) and its timings from the config.
        Add(ui, UITYPE.UI_STAY_BG_RESCAN_NOTIFY, "RescanNotifyUIHandler", Rescan, "STAY_AWAY_REMIND_TEXT");
        Add(ui, UITYPE.UI_DISTANCE_SEVEN_NOTIFY, "RescanNotifyUIHandler", Rescan, "DISTANCE_SEVEN_METERS_TEXT");
        Add(ui, UITYPE.UI_DISTANCE_TEN_NOTIFY, "RescanNotifyUIHandler", Rescan, "DISTANCE_TEN_METERS_TEXT");

        Add(ui, UITYPE.UI_QUESTION_BUTTON, "QuestionButtonHandler", p =>
            With<Button>(WithCanvas(p, true), "question/Button"));
        Add(ui, UITYPE.UI_CANNOT_TRIGGER_NOTIFY, "TriggerNotifyUIHandler", Notice);

        ui.UIFontList = new List<NewUIManager.UIFontDictListEntry>();
        foreach (NewUIManager.UIFONTTYPE type in Enum.GetValues(typeof(NewUIManager.UIFONTTYPE)))
        {
            ui.UIFontList.Add(new NewUIManager.UIFontDictListEntry(type, new Font { name = type.ToString() }));
        }

        // The subtitles' fade (LoadDLCSubtitleAni): DlcSubTitleAni with its two effect objects, each
        // holding the cutscene it plays once turned on (found by name, so only while it is on).
        GameObject fade = With<Slate.Cutscene>(Prefab("DLCSubtitleAni"), "FadeInAni/guochangCutscene", "FadeOutAni/guochangBackCutscene");
        DlcSubTitleAni ani = fade.AddComponent<DlcSubTitleAni>();
        ani.FadeInAni = Child(fade, "FadeInAni");
        ani.FadeOutAni = Child(fade, "FadeOutAni");
        ui.DLCSubtitleAniPrefab = fade;
    }

    // The entry for type: a prefab named after it, filled by make, and a plain config.
    static void Add(NewUIManager ui, UITYPE type, string handler, Func<GameObject, GameObject> make,
        string titleText = "", int src = 0)
    {
        NewUIManager.UICore core = new NewUIManager.UICore();
        core.UIObject = make(Prefab(type.ToString()));
        core.UIHandler = handler;
        core.UIData = new NewUIManager.UIConfig
        {
            titleText = titleText, fadeInTime = 0.3f, durationTime = 2f, fadeOutTime = 0.3f, src = src
        };
        ui.UIDataList.Add(new NewUIManager.UIDataDictListEntry(type, core));
    }

    // BaseNotifyUIHandler: a CanvasGroup to fade, the message in Text, the tap to close on Panel.
    static GameObject Notice(GameObject root)
    {
        root.AddComponent<CanvasGroup>();
        return With<Button>(Shaped(With<Text>(root, "Text")), "Panel");
    }

    // Texts the handler writes in the chosen language: shaped when that is Arabic (ArabicText).
    static GameObject Shaped(GameObject root)
    {
        foreach (Text text in root.GetComponentsInChildren<Text>(true)) text.gameObject.AddComponent<ArabicText>();
        return root;
    }

    // RescanNotifyUIHandler also sets its Canvas's sorting order for the ten metre notice.
    static GameObject Rescan(GameObject root)
    {
        return WithCanvas(Notice(root), true);
    }

    static GameObject EndSubtitles(GameObject root)
    {
        root.AddComponent<CanvasGroup>();
        for (int i = 0; i < 6; i++) With<Text>(root, "Subtitles/TextObj" + i + "/Text");
        return root;
    }

    static GameObject StartSubtitles<TTitle>(GameObject root) where TTitle : Text
    {
        With<CanvasGroup>(WithCanvas(root, true), "HideGroup", "HideGroup/FadeGroup");
        With<TTitle>(root, "HideGroup/FadeGroup/Title");
        for (int i = 0; i < 4; i++) With<Text>(root, "HideGroup/FadeGroup/Subtitles/TextObj" + i + "/Text");
        Child(root, "Panel");
        return root;
    }

    // A Canvas on the root, disabled where the handler enables it on showing.
    static GameObject WithCanvas(GameObject root, bool enabled)
    {
        root.AddComponent<Canvas>().enabled = enabled;
        return root;
    }

    // An effect object the handler turns on later.
    static GameObject Inactive(GameObject root, string path)
    {
        Scenes.Inactive(path, root.transform);
        return root;
    }

    static GameObject Prefab(string name, params string[] childPaths)
    {
        GameObject root = Engine.NewPrefab(name);
        foreach (string path in childPaths) Child(root, path);
        return root;
    }

    // Adds a T at each path below root, making the path's objects where missing.
    static GameObject With<T>(GameObject root, params string[] paths) where T : Component
    {
        foreach (string path in paths) Child(root, path).AddComponent<T>();
        return root;
    }

    // The object at path below root, made with any missing parents.
    static GameObject Child(GameObject root, string path)
    {
        return Scenes.Obj(path, root.transform);
    }
}
