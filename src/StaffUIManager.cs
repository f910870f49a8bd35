/*
 * Fills the staff canvas's ToBeContinued text, using the saved language or, by default, the system
 * language's name. When the staff scroll ends, control goes to the current level manager if
 * GameManager is active in the hierarchy; otherwise NewGameManager exits the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaffUIManager : MonoBehaviour
{
    public Canvas canvas;
    public Text toBeContinuedText;
    public string language;

    // Start is called before the first frame update
    void Start()
    {
        canvas = GetComponent<Canvas>();
        toBeContinuedText = transform.Find("ToBeContinued").GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // The lookup runs only while language is empty, so once Load gives a non-empty value the
        // text is set once and later frames skip it.
        if(canvas.enabled && language == string.Empty)
        {
            language = SaveLoadManager.Instance.Language.Load((Application.systemLanguage).ToString());
            toBeContinuedText.text = GameData.GameDataParser.GetValue<string>(GameData.UI_Language_Data.GetData((int)NewUIManager.UITEXTTYPE.UI_TEXT_TO_BE_CONTINUED),language);
        } 
    }

    public void onStaffScrollCallback()
    {
        // The check is on GameManager's own GameObject in the hierarchy.
        if(GameManager.instance.gameObject.activeInHierarchy)
        {
            GameManager.instance.curLevelManager.StaffUIAppearCallback();
        }
        else{
            NewGameManager.instance.ExitGame();
        }
    }
}
