/*
 * A collection-progress button for the current level. InitData reads collected and total counts
 * from CollectManager, shows them as text and drives a particle material's cutoff. Each
 * OnCollectProgressChanged call advances the count and turns on the finish effect when the count
 * reaches the total. Clicking hides the main menu UI and swaps this button for the collect menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectButtonHandler : BaseUIHandler
{
    public Button collectButton;
    public Text progressText;
    public int collectedItem;
    public int allItem;
    public GameObject processEffect;
    public GameObject finishEffect;
    public GameObject xingxing;
    public Material xingxingMat;
    public GameObject collect;
    public GameObject progress;

    protected override void InitUI()
    {
        collectButton = transform.Find("Collect/Button").GetComponent<Button>();
        collectButton.onClick.AddListener(OnCollectButtonClick);

        progressText = transform.Find("Progress").GetComponent<Text>();

        collect = transform.Find("Collect").gameObject;
        progress = transform.Find("Progress").gameObject;

        processEffect = transform.Find("Collect/Button/Story_Item_Button_Process").gameObject;
        finishEffect = transform.Find("Collect/Button/Story_Item_Button_Finished").gameObject;

        xingxing = transform.Find("Collect/Button/Story_Item_Button_Process/1/xingxing").gameObject;
        ParticleSystem xingxingPs = xingxing.GetComponent<ParticleSystem>();
        xingxingMat = xingxingPs.GetComponent<Renderer>().material;
    }

    public override void InitData(NewUIManager.UIConfig data)
    {
        collectedItem = CollectManager.instance.GetCollectedItemCount(NewGameManager.instance.curLevel);
        allItem = CollectManager.instance.GetAllItemCount(NewGameManager.instance.curLevel);

        progressText.text = collectedItem + "/" + allItem;
        SetProgress(collectedItem * 1.0f / allItem);
    }

    public override void ShowUI()
    {
        // A level with no collectibles gets no button: the handler destroys itself instead of
        // showing.
        if (allItem == 0)
            DestroyUI();
        else
        {
            collect.SetActive(true);
            progress.SetActive(true);
        }
            
    }

    public override void HideUI()
    {
        collect.SetActive(false);
        progress.SetActive(false);
    }

    public override void DestroyUI()
    {
        Destroy(this.gameObject);
    }

    public void OnCollectProgressChanged()
    {
        // Each call counts one more item; the total set in InitData is not re-read.
        collectedItem++;
        progressText.text = collectedItem + "/" + allItem;
        SetProgress(collectedItem * 1.0f / allItem);

        if (collectedItem == allItem)
        {
            Debug.Log("Collect Finish");
            finishEffect.SetActive(true);
        } 
    }

    public void SetProgress(float ratio)
    {
        // Maps the 0..1 progress ratio onto 0.25..0.8 for the shader cutoff; 3 of 4 items gives
        // 0.75*0.55+0.25 = 0.6625.
        float realRatio = ratio * 0.55f + 0.25f;
        xingxingMat.SetFloat("_cutoff", realRatio);
    }

    void OnCollectButtonClick()
    {

		// When the main UI carries a TestScript, its menu plays the disappear animation and its
		// cancel layer, trigger button and canvas are turned off before the collect menu opens.
		TestScript testScript = NewGameManager.GetUI().transform.Find("mainUI").GetComponent<TestScript>();

		if (testScript != null)
		{
			testScript.GetComponent<Animator>().Play("MenuDispear", -1, 0.0f);
			testScript.mainCanvas.transform.Find("ListCancelLayer").gameObject.SetActive(false);
			testScript.triggerBtn.SetActive(false);
			testScript.mainCanvas.enabled = false;

		}


        NewUIManager.instance.UnLoadUI(NewUIManager.UITYPE.UI_COLLECT_BUTTON);
        NewUIManager.instance.LoadUI(NewUIManager.UITYPE.UI_COLLECT_MENU, null);
    }


}
