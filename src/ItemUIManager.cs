/*
 * Shows the item-pickup popup. Start finds the text, image and canvas objects by scene name.
 * initItemUI puts the description in the text and loads the item's sprite from Resources.
 * clickItemUI compares clickTimes with maxLine to decide whether to show lineTwoText or hide the
 * canvas.
 */
using UnityEngine;
using UnityEngine.UI;

// UI关于itemgot的操作
public class ItemUIManager : MonoBehaviour
{
    //BBD小人的台词
    public GameObject textShow;
    //展示获取道具图片的
    public GameObject img;

    public GameObject panelCover;
    //记录用户点击的次数
    private int clickTimes;
    //maxLine是最大行数
    private int maxLine;
    private string lineOneText;
    private string lineTwoText;
    public GameObject itemCanvas;

    // Start is called before the first frame update
    void Start()
    {
        //在start的时候获取对应的UI控件
        textShow = GameObject.Find("TextShow");
        img = GameObject.Find("Image");
        itemCanvas = GameObject.Find("ItemCollectUI");
        clickTimes = 0;
        // With maxLine 1 and clickTimes 0, the first clickItemUI call finds 1 == 0 + 1 and hides
        // the canvas straight away.
        maxLine = 1;
    }

    // Update is called once per frame
    void Update()
    {
    }

    //初始化道具UI
    public void initItemUI(string itemId, string itemDes) {
        //修改框中对应的文本
        textShow.GetComponent<Text>().text = itemDes;
        Debug.Log(lineOneText);
        //修改框中对应的图片
        Sprite sprite = Resources.Load("ItemPictures/"+itemId,typeof(Sprite)) as Sprite;
        img.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
    }

    private void seprateDes(string itemDes) {
        int len = itemDes.Length;
        // Texts longer than 20 characters split at index 20: a 25-character text puts characters
        // 0–19 in lineOneText and the last 5 in lineTwoText, and sets maxLine to 2.
        if(len > 20) {
            lineOneText = itemDes.Substring(0, 20);
            lineTwoText = itemDes.Substring(20);
            maxLine = 2;
        }
        else {
            lineOneText = itemDes;
        }
    }


    //进行一个用户点击的操作
    public void clickItemUI() {
        //Panel不能隐藏掉，否则点击不了这个文本；并且布局进行了修改，使得不是全屏的
        if(maxLine == clickTimes + 1) {
            // Only the Canvas component is disabled, so the canvas stops rendering while its
            // GameObject stays active.
            itemCanvas.GetComponent<Canvas>().enabled = false;
        }
        else {
            textShow.GetComponent<Text>().text = lineTwoText;
            clickTimes++;
        }
    }
}
