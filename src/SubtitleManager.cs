/*
 * Drives a timed subtitle sequence of two kinds. Type 1 is a loading card with a chapter, a stage
 * name and up to four lines. Type 2 is an ending of up to six lines. SetState reads the text and
 * delays from a string dictionary and enables the matching child text objects. Each frame,
 * UpdateState compares the time elapsed since setup with the delay at stateIndex, then asks the
 * current level manager to play an appear or disappear transition. That transition reports back
 * through onFinishPlayAppear or onFinishPlayDispear.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubtitleManager : MonoBehaviour
{
    /// <summary>
    /// Delays in seconds, measured from stateTimer and indexed by stateIndex; Awake seeds a single
    /// 0 entry.
    /// </summary>
    public List<float> autoSkipTime;
    public List<string> subtitleStr;
    public string chapterText;
    public string stageName;
    public float stateTimer;
    public int stateIndex;
    public int subtitleType; //1 means load subtitle, 2 means EndSubtitle
    /// <summary>
    /// While true, UpdateState returns at once and no step fires.
    /// </summary>
    public bool isPerform;

    void Awake()
    {
        autoSkipTime = new List<float>();
        subtitleStr = new List<string>();
        autoSkipTime.Add(0f);
        stateTimer = 0.0f;
        stateIndex = 0;
        isPerform = false;
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        var state = GameManager.instance.gameState;
        UpdateState();
    }

    /// <summary>
    /// Type 1 reads the keys loadingSubtitletime, loadsubtitle1 to loadsubtitle4, chapter and
    /// stageName, while type 2 reads autoSkipTime and subtitle1 to subtitle6; a missing key throws
    /// KeyNotFoundException.
    /// </summary>
    public void SetState(Dictionary<string, string> dict, int type)
    {
        subtitleType = type;
        if (subtitleType == 1)
        {
            var autoDictStr = dict["loadingSubtitletime"];
            GameManager.LuaTableToList(autoDictStr, autoSkipTime);
            for (int i = 1; i <= 4; ++i)
            {
                var substr = dict["loadsubtitle" + i];
                // The first empty entry ends the list: if loadsubtitle1 and loadsubtitle2 are
                // filled and loadsubtitle3 is empty, two lines are kept and loadsubtitle4 is never
                // read.
                if (substr.Length == 0) break;
                subtitleStr.Add(substr);
            }
            chapterText = dict["chapter"];
            stageName = dict["stageName"];

            Transform txts = transform.Find("Texts");
            // Child i of Texts is enabled for each kept line, so Texts needs at least that many
            // children.
            for (int i = 0; i < subtitleStr.Count; ++i)
                txts.GetChild(i).gameObject.SetActive(true);

            // Every threshold in autoSkipTime is measured from this moment.
            stateTimer = Time.time;
        }
        else if (subtitleType == 2)
        {
            var autoDictStr = dict["autoSkipTime"];
            GameManager.LuaTableToList(autoDictStr, autoSkipTime);
            for (int i = 1; i <= 6; ++i)
            {
                var substr = dict["subtitle" + i];
                if (substr.Length == 0) break;
                subtitleStr.Add(substr);
            }
            Transform txts = transform.Find("Texts");
            for (int i = 0; i < subtitleStr.Count; ++i)
                txts.GetChild(i).gameObject.SetActive(true);

            stateTimer = Time.time;
        }
    }

    public void ClearState()
    {
        Destroy(gameObject);
    }

    public void UpdateState()
    {
        if(isPerform) return;

        // With stateTimer 10 and a delay of 2.5 at stateIndex, this branch runs on every frame
        // from Time.time 12.5 onward.
        if (Time.time - stateTimer >= autoSkipTime[stateIndex])
        {
            if (subtitleType == 1)
            {
                // For the loading card, index 1 starts the disappear transition and any other
                // index fills in and shows the card.
                if (stateIndex == 1)
                {
                    GameManager.instance.curLevelManager.LoadSubtitleDispear();
                }
                else
                {
                    ActivateLoadSubtitle();
                }
            }
            else if (subtitleType == 2)
            {
                // An index equal to the line count means every line has had its turn, so the
                // ending disappears; a lower index shows that line.
                if (stateIndex == subtitleStr.Count)
                {
                    GameManager.instance.curLevelManager.EndSubtitleDispear();
                }
                else
                {
                    ActivateEndSubtitle();
                }
            }
        }
    }

    public void ActivateLoadSubtitle()
    {
        Transform titleTransform = transform.Find("Title");
        GameManager.instance.ChangeFont(titleTransform.Find("ChapterText").GetComponent<UnityEngine.UI.Text>());
        GameManager.instance.ChangeFont(titleTransform.Find("StageName").GetComponent<UnityEngine.UI.Text>());
        titleTransform.Find("ChapterText").GetComponent<UnityEngine.UI.Text>().text = GameManager.instance.ProcessString(chapterText);
        titleTransform.Find("StageName").GetComponent<UnityEngine.UI.Text>().text = GameManager.instance.ProcessString(stageName);
        Transform txts = transform.Find("Texts");
        // Line objects are found by the names Text0, Text1 and so on.
        for (int i = 0; i < subtitleStr.Count; ++i)
        {
            GameManager.instance.ChangeFont(txts.Find("Text" + i).GetComponent<UnityEngine.UI.Text>());
            txts.Find("Text" + i).GetComponent<UnityEngine.UI.Text>().text = GameManager.instance.ProcessString(subtitleStr[i]);
        }
        GameManager.instance.curLevelManager.LoadSubtitleAppear();
    }

    public void ActivateEndSubtitle()
    {
        // Only the line at stateIndex is filled, found by child position rather than by name.
        Transform txts = transform.Find("Texts").GetChild(stateIndex);
        GameManager.instance.ChangeFont(txts.GetComponent<UnityEngine.UI.Text>());
        txts.GetComponent<UnityEngine.UI.Text>().text = GameManager.instance.ProcessString(subtitleStr[stateIndex]);
        GameManager.instance.curLevelManager.EndSubtitleAppear();
    }

    public void onFinishPlayAppear()
    {
        // Other subtitleType values do nothing.
        if (subtitleType == 1)
            GameManager.instance.curLevelManager.LoadSubtitleAppearCallback();
        else if (subtitleType == 2)
            GameManager.instance.curLevelManager.EndSubtitleAppearCallback();
    }
    /// <summary>
    /// Routes the end of the disappear transition to the callback for the current type.
    /// </summary>
    public void onFinishPlayDispear()
    {
        if (subtitleType == 1)
            GameManager.instance.curLevelManager.LoadSubtitleDispearCallback();
        else if (subtitleType == 2)
            GameManager.instance.curLevelManager.EndSubtitleDispearCallback();
    }
}
