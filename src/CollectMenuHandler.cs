/*
 * Shows one collectible item at a time and lets the player page backwards and forwards through
 * items across levels. CollectManager moves the level and item indices through its ref and out
 * parameters. InitData picks the first item from the level in the config, and each arrow button
 * steps one item. RefreshView redraws the title, the sprite and either the item text or a grayed
 * image. The close button and Escape (only while the canvas is shown) both go through HideUI,
 * which brings back the main UI and the collect button before destroying this panel. InitData and
 * the button handlers use the references that InitUI looks up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 收集菜单面板
/// </summary>
public class CollectMenuHandler : BaseUIHandler
{
    #region UI组件
    public Text titleText;
    public Text itemText;
    public Text descText;
    public Button closeButton;
    public Button leftButton;
    public Button rightButton;
    public Image itemImg;
    public Canvas canvas;
    public GameObject leftObj;
    public GameObject rightObj;
    #endregion

    #region 数据组件
    public string language;
    public int itemIndex;
    public int levelIndex;
    public int itemId;
    public int levelId;
    public int collected;
    #endregion

    #region 重载方法
    public override void DestroyUI()
    {
        Destroy(gameObject);
    }

    public override void HideUI()
    {
        // Falls back to GameManager's UIObj when NewGameManager.GetUI() returns null; Update
        // repeats the same lookup.
        TestScript testScript = (NewGameManager.GetUI() ?? GameManager.instance.UIObj).transform.Find("mainUI").GetComponent<TestScript>();

        if (testScript != null)
        {
            testScript.mainCanvas.enabled = true;
            testScript.triggerBtn.SetActive(true);
            // Both effect children are switched off while the trigger button itself is shown
            // again.
            testScript.triggerBtn.transform.Find("Effect_button_tianchong_end").gameObject.SetActive(false);
            testScript.triggerBtn.transform.Find("Effect_button_tianchong_dianji").gameObject.SetActive(false);
        }
        
        // The collect button UI is loaded before this panel destroys itself.
        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON, null);
        DestroyUI();
    }

    public override void InitData(NewUIManager.UIConfig data)
    {
        // Loads the saved language, passing the system language name as the default. ShowUI
        // compares it with the UILANGUAGE constants, and RefreshView builds table names from it.
        language = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        itemIndex = -1;
        // These starting indices go to GetNextItem, which updates them by ref and writes levelId
        // and itemId by out.
        levelIndex = data.src;
        itemId = -1;
        levelId = -1;
        // A result of -1 means no item was found, so RefreshView is skipped and the texts and
        // image stay as they were.
        collected = CollectManager.instance.GetNextItem(ref levelIndex, ref itemIndex, out levelId, out itemId);

        // Each arrow is hidden when CollectManager reports the current item as the first or last
        // one.
        leftObj.SetActive(!CollectManager.instance.isFirstItem(levelIndex, itemIndex));
        rightObj.SetActive(!CollectManager.instance.isLastItem(levelIndex, itemIndex));

        if (collected != -1)
        {
            RefreshView();
        }
    }

    public override void ShowUI()
    {
        Font font = null;

        // Only Thai and Russian get a replacement font; every other language keeps the fonts
        // already on the Text components.
        if (language == NewUIManager.UILANGUAGE.THAI)
        {
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.TAHOMA);
        }
        else if (language == NewUIManager.UILANGUAGE.RUSSIAN)
        {
            font = NewUIManager.instance.GetFont(NewUIManager.UIFONTTYPE.Arial);
        }

        if (font != null)
        {
            titleText.font = font;
            itemText.font = font;
            descText.font = font;
        }

        // Update's Escape check depends on this flag being set.
        canvas.enabled = true;
    }

    protected override void InitUI()
    {
        titleText = transform.Find("Title").GetComponent<Text>();
        itemText = transform.Find("Item").GetComponent<Text>();
        descText = transform.Find("Desc").GetComponent<Text>();
        closeButton = transform.Find("Close").GetComponent<Button>();
        closeButton.onClick.AddListener(OnCloseButtonClick);
        leftButton = transform.Find("Left").GetComponent<Button>();
        leftButton.onClick.AddListener(OnLeftButtonClick);
        rightButton = transform.Find("Right").GetComponent<Button>();
        rightButton.onClick.AddListener(OnRightButtonClick);
        itemImg = transform.Find("Image").GetComponent<Image>();

        canvas = GetComponent<Canvas>();
        // These are the buttons' own GameObjects, so hiding them hides the arrows.
        leftObj = transform.Find("Left").gameObject;
        rightObj = transform.Find("Right").gameObject;
    }
    #endregion

    #region UI事件
    private void OnCloseButtonClick()
    {
        HideUI();
    }

    private void OnLeftButtonClick()
    {
        collected = CollectManager.instance.GetPrevItem(ref levelIndex, ref itemIndex, out levelId, out itemId);

        if (collected != -1)
        {
            RefreshView();
        }

        // After stepping back, the right arrow is shown without checking isLastItem.
        leftObj.SetActive(!CollectManager.instance.isFirstItem(levelIndex, itemIndex));
        rightObj.SetActive(true);
    }

    private void OnRightButtonClick()
    {
        collected = CollectManager.instance.GetNextItem(ref levelIndex, ref itemIndex, out levelId, out itemId);

        if (collected != -1)
        {
            RefreshView();
        }

        leftObj.SetActive(true);
        // After stepping forward, the left arrow is shown without checking isFirstItem.
        rightObj.SetActive(!CollectManager.instance.isLastItem(levelIndex, itemIndex));
    }
    #endregion

    private void RefreshView()
    {
        // The title comes from the per-language subtitle table, looked up by levelId in the
        // stageName field.
        titleText.text = GameData.GameDataParser.GetValue<string>("Subtitle_" + language + "_Data", levelId, "stageName");
        string itemPath = GameData.Collect_Item_Data.GetData(itemId).path;
        // The sprite is loaded from Resources/CollectItem whether or not the item has been
        // collected.
        itemImg.sprite = Resources.Load("CollectItem/" + itemPath, typeof(Sprite)) as Sprite;

        // A collected item shows its name and description in full colour. An uncollected one shows
        // empty texts and sets the shader's _GrayMode to 1.
        if (CollectManager.instance.GetItemState(levelId, itemId))
        {
            int nameId = GameData.Collect_Item_Data.GetData(itemId).nameId;
            itemText.text = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData(nameId), language);
            int decId = GameData.Collect_Item_Data.GetData(itemId).decId;
            string decStr = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData(decId), language);
            Dictionary<string, string> replaceDict = new Dictionary<string, string>();
            // The descriptions hold a literal backslash-n, which becomes a real newline here.
            // Aggregate applies each pair in turn, so "a\nb" is shown on two lines as "a" and "b".
            replaceDict.Add("\\n", "\n");
            descText.text = replaceDict.Aggregate(decStr, (current, replacement) => current.Replace(replacement.Key, replacement.Value));
            itemImg.material.SetFloat("_GrayMode", 0);
        }
        else
        {
            itemText.text = string.Empty;
            descText.text = string.Empty;
            itemImg.material.SetFloat("_GrayMode", 1);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && canvas.enabled)
        {
            TestScript testScript = (NewGameManager.GetUI() ?? GameManager.instance.UIObj).transform.Find("mainUI").GetComponent<TestScript>();

            if (testScript != null)
            {
                Debug.Log("Esc CollectMenu");
                // Only the Escape path resets interval on the main UI script; the close button
                // does not.
                testScript.interval = 0;
            }

            HideUI();
        }
    }
}
