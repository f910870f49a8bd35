/*
 * Keeps, per level, which collectible items have been picked up, saves that as JSON through
 * SaveLoadManager, and spawns the uncollected ones into a scene. Awake builds the level-to-item
 * table from the GameData item table and the saved record. It then sorts each level so collected
 * items come first and ids ascend. AddItemIntoScene must run before OnItemCollect or
 * SetItemActive, because those look up the objects it registers in _itemObjs. OnItemCollect
 * updates the table, re-sorts, saves and notifies the UI, while the index-based navigation methods
 * walk levels and items in the table's stored order.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// Collect scene item management
/// </summary>
public class CollectManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later copies destroy themselves in Awake, so this stays
    /// the single instance kept across scene loads.
    /// </summary>
    static CollectManager _instance;
    public static CollectManager instance { get { return _instance; } }

    /// <summary>
    /// Level keys keep the order in which InitData first met each stage. Each inner dictionary is
    /// rebuilt in sorted order, and the navigation methods address both levels and items by that
    /// position.
    /// </summary>
    Dictionary<int/*levelid*/, Dictionary<int/*itemid*/, bool/*collected or not*/>> _items;
    /// <summary>
    /// Scene objects for the uncollected items of the level last passed to AddItemIntoScene, keyed
    /// by item id; collected items have no entry.
    /// </summary>
    Dictionary<int, GameObject> _itemObjs;
    public GameObject itemPrefab;

    public bool debugClear;

    void Awake()
    {
        if (_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this.gameObject);

        _items = new Dictionary<int, Dictionary<int, bool>>();
        _itemObjs = new Dictionary<int, GameObject>();

        // Overwrites the saved record with an empty string before InitData reads it, so LoadRecord
        // returns null and every item starts uncollected.
        if (debugClear)
        {
            SaveLoadManager.Instance.CollectRecord.Save(string.Empty);
        }
        InitData();
    }

    void InitData()
    {
        var stageItemData = GameData.Collect_Item_Data.GetDataMap();

        // Null when nothing is saved; an item id missing from the record (an item added to the
        // table after the save) starts uncollected.
        var record = LoadRecord();

        foreach (KeyValuePair<int/*itemid*/, GameData.Collect_Item_Data.Meta> pair in stageItemData)
        {
            // Item ids are the keys of the item table, so they are unique across all levels, which
            // SaveRecord relies on when it flattens the levels.
            int itemId = pair.Key;
            int levelId = pair.Value.stage;

            if (!_items.ContainsKey(levelId))
            {
                _items.Add(levelId, new Dictionary<int, bool>());
            }
            if (record == null)
            {
                _items[levelId].Add(itemId, false);
            }
            else
            {
                // Stored values are "true"/"false" strings keyed by item id text, matching what
                // SaveRecord writes; an item the save does not hold yet is not collected.
                _items[levelId].Add(itemId, record.ContainsKey(itemId.ToString()) && bool.Parse(record[itemId.ToString()].ToString()));
            }
        }

        SortData();
    }

    JsonData LoadRecord()
    {
        var json = SaveLoadManager.Instance.CollectRecord.Load(string.Empty);
        Debug.Log("load " + json);
        // An empty stored string means no record; anything else is parsed as a JSON object mapping
        // item id text to a bool.
        return json == string.Empty ? null : JsonMapper.ToObject(json);
    }

    private void SaveRecord()
    {
        JsonData data = new JsonData();
        Dictionary<string, bool> dct = new Dictionary<string, bool>();

        // Flattens every level into one map from item id text to flag; since ids cannot repeat
        // across levels, Add never meets a duplicate key.
        foreach (var dictPair in _items)
        {
            foreach (var pair in dictPair.Value) {
                dct.Add(pair.Key.ToString(), pair.Value);
            }
        }
        string str = JsonMapper.ToJson(dct);
        Debug.Log("save " + str);

        SaveLoadManager.Instance.CollectRecord.Save(str);
    }

    void SortData()
    {
        // Walks a copy of the level table so that entries of _items can be replaced inside the
        // loop without enumerating the dictionary being written to.
        var record = new Dictionary<int, Dictionary<int, bool>>(_items);

        foreach (var itemPair in record)
        {
            _items[itemPair.Key] = SortData(itemPair.Key);
        }
    }

    Dictionary<int, bool> SortData(int levelId)
    {
        // Collected (true) items sort before uncollected ones, then by ascending id: {3:false,
        // 1:true, 2:false} is rebuilt in the order 1, 2, 3 with only 1 collected. ToDictionary
        // inserts in this order, and the navigation methods read it back by position with
        // ElementAt.
        return _items[levelId].OrderByDescending(i => i.Value).ThenBy(i => i.Key)
            .ToDictionary(i => i.Key, i => i.Value);
    }

    public List<int> AddItemIntoScene(int levelId/*curLevel*/, GameObject root)
    {
        // Only forgets the previous level's references; objects created by an earlier call are not
        // destroyed here.
        _itemObjs.Clear();

        //Load data
        Dictionary<int/*uid*/, bool> itemList = null;
        List<int> itemIdList = new List<int>();
        if (_items.TryGetValue(levelId, out itemList))
        {
            //Hide collected item and create Prefab
            foreach (KeyValuePair<int, bool> itemPair in itemList)
            {
                // Collected items get no object, but their ids are still added below, so the
                // returned list holds every item of the level in sorted order.
                if (itemPair.Value == false)
                {
                    //Create a new Item Prefab at position.
                    GameObject itemObj = Instantiate(itemPrefab);
                    itemObj.name = "CollectItem" + itemPair.Key;
                    itemObj.transform.parent = root.transform;
                    itemObj.transform.localPosition =
                        NewGameManager.ListToVector3(GameData.Collect_Item_Data.GetData(itemPair.Key).position);
                    itemObj.transform.localRotation = Quaternion.identity;

                    itemObj.AddComponent<ClickTargetObject>();
                    itemObj.GetComponent<ClickTargetObject>().id = itemPair.Key;
                    itemObj.GetComponent<ClickTargetObject>().type = ClickTargetObject.ClickTargetType.CollectItems;

                    // Created hidden; SetItemActive shows them later.
                    itemObj.SetActive(false);

                    _itemObjs.Add(itemPair.Key, itemObj);
                }
                itemIdList.Add(itemPair.Key);
            }
        }

        return itemIdList;
    }

    public void OnItemCollect(int itemId)
    {
        // Throws if the id was not spawned by the last AddItemIntoScene call, for example an item
        // that was already collected.
        var itemObj = _itemObjs[itemId];

        //Destory effect
        itemObj.GetComponent<BoxCollider>().enabled = false;
        // Disabling the collider stops further clicks, and the loop effect is swapped for the
        // collected effect; both named children must exist in the prefab.
        itemObj.transform.Find("Story_Item_Loop_Effect").gameObject.SetActive(false);
        itemObj.transform.Find("Story_Item_Collected_Effect").gameObject.SetActive(true);

        //Notify UI
        var uiConfig = new NewUIManager.UIConfig();
        var lang = SaveLoadManager.Instance.Language.Load(Application.systemLanguage.ToString());
        var defaultText = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_ITEM_COLLECT), lang);
        var nameId = GameData.Collect_Item_Data.GetData(itemId).nameId;
        var itemName = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData(nameId), lang);
        // The localized template receives the localized item name as its first format argument.
        uiConfig.titleText = string.Format(defaultText, itemName);
        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_NOTIFY, uiConfig);

        //Record
        var curLevel = NewGameManager.instance.curLevel;
        // Recorded under the current game level rather than the stage listed for the item in the
        // table.
        _items[curLevel][itemId] = true;

        // Sort dictionary 
        _items[curLevel] = SortData(curLevel);
        SaveRecord();

        //Discendent new collected count
        var collectButton = NewUIManager.instance.FindUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        if (collectButton != null)
        {
            collectButton.GetComponent<CollectButtonHandler>().OnCollectProgressChanged();
        }
    }

    /// <summary>
    /// 获取已收集道具数量
    /// </summary>
    /// <returns>已收集道具数量</returns>
    public int GetCollectedItemCount(int levelId)
    {
        Dictionary<int, bool> items = null;

        // Groups the items by flag, keeps the true group and counts it: {true, true, false} gives
        // 2, and an unknown level gives 0.
        return _items.TryGetValue(levelId, out items) ? items
            .GroupBy(i => i.Value)
            .Where(i => i.Key)
            .SelectMany(i => i)
            .Count() : 0;
    }

    /// <summary>
    /// 获取关卡所有道具数量
    /// </summary>
    /// <returns>关卡所有道具数量</returns>
    public int GetAllItemCount(int levelId)
    {
        Dictionary<int, bool> items = null;

        return _items.TryGetValue(levelId, out items) ? items.Count : 0;
    }

    public bool GetItemState(int levelId, int itemId)
    {
        // Unlike the count methods, this throws KeyNotFoundException for an unknown level or item.
        return _items[levelId][itemId];
    }

    /// <summary>
    /// 设置道具隐藏和显示
    /// </summary>
    public void SetItemActive(int itemId, bool active)
    {
        GameObject itemGo = null;
        if (_itemObjs.TryGetValue(itemId, out itemGo))
        {
            itemGo.SetActive(active);
        }
    }

    /// <summary>
    /// 获取上一个道具 Id
    /// </summary>
    /// <param name="levelIndex">索引: -1 -> 当前场景索引 </param>
    /// <param name="itemIndex">上一个道具索引</param>
    /// <returns></returns>
    public int GetPrevItem(ref int levelIndex, ref int itemIndex, out int levelId, out int itemId)
    {
        // levelIndex and itemIndex are positions in the level table and in that level's sorted
        // items, and a levelIndex of -1 resolves to the current level. It returns 1 or 0 for the
        // flag of the item one step back, moving to the last item of the previous level when it
        // steps off the start. With levels A (3 items) and B, the position (1,0) becomes (0,2).
        // Before the very first item it restores both indexes, sets both ids to -1 and returns -1.
        int itemState = -1;
        int tmpLevelIndex = levelIndex;
        int tmpItemIndex = itemIndex;

        if (levelIndex == -1)
        {
            levelIndex = _items.Keys.ToList().IndexOf(NewGameManager.instance.curLevel);
        }

        --itemIndex;
        levelId = _items.Keys.ElementAt(levelIndex);
        var items = _items[levelId];

        if (itemIndex == -1)
        {
            --levelIndex;
            if (levelIndex == -1)
            {
                levelIndex = tmpLevelIndex;
                itemIndex = tmpItemIndex;
                levelId = -1;
                itemId = -1;

                return itemState;
            }
            else
            {
                levelId = _items.Keys.ElementAt(levelIndex);
                items = _items[levelId];
                itemIndex = items.Count - 1;
            }
        }

        var item = items.ElementAt(itemIndex);
        itemId = item.Key;
        itemState = item.Value ? 1 : 0;

        return itemState;
    }

    /// <summary>
    /// 获取下一个道具 Id
    /// </summary>
    /// <param name="levelIndex">索引: -1 -> 当前场景索引 </param>
    /// <param name="itemIndex">下一个道具索引</param>
    /// <returns></returns>
    public int GetNextItem(ref int levelIndex, ref int itemIndex, out int levelId, out int itemId)
    {
        // Mirrors GetPrevItem in the forward direction. With levels A (3 items) and B (2 items),
        // (0,2) becomes (1,0) on B's first item. (1,1) is past the end, so both indexes are
        // restored, the ids are set to -1 and -1 is returned. Passing itemIndex -1 yields the
        // level's first item.
        int itemState = -1;  // 0 -> 未收集 1 -> 已收集
        int tmpLevelIndex = levelIndex;
        int tmpItemIndex = itemIndex;

        if (levelIndex == -1)
        {
            levelIndex = _items.Keys.ToList().IndexOf(NewGameManager.instance.curLevel);
        }

        ++itemIndex;
        levelId = _items.Keys.ElementAt(levelIndex);
        var items = _items[levelId];
        if (itemIndex == items.Count)
        {
            ++levelIndex;
            if (levelIndex == _items.Count)
            {
                levelIndex = tmpLevelIndex;
                itemIndex = tmpItemIndex;
                levelId = -1;
                itemId = -1;

                return itemState;
            }
            itemIndex = 0;
            levelId = _items.Keys.ElementAt(levelIndex);
            items = _items[levelId];
        }

        var item = items.ElementAt(itemIndex);
        itemId = item.Key;
        itemState = item.Value ? 1 : 0;

        return itemState;
    }

    /// <summary>
    /// 判断是不是第一个道具
    /// </summary>
    /// <param name="levelIndex"></param>
    /// <param name="itemIndex"></param>
    /// <returns></returns>
    public bool isFirstItem(int levelIndex, int itemIndex)
    {
        // Position (0,0) is the start that GetPrevItem cannot step back from.
        return levelIndex == 0 && itemIndex == 0;
    }

    /// <summary>
    /// 判断是不是最后一个道具
    /// </summary>
    /// <param name="levelIndex"></param>
    /// <param name="itemIndex"></param>
    /// <returns></returns>
    public bool isLastItem(int levelIndex, int itemIndex)
    {
        // True at the last item of the last level in the table, the point past which GetNextItem
        // returns -1.
        return levelIndex == _items.Count - 1 && itemIndex == _items.Last().Value.Count - 1;
    }
}
