/*
 * Opens and closes a license panel. Pressing the mask hides it. Pressing the button plays the
 * click cutscene's Intro section, whose response starts login when no user is logged in and
 * otherwise shows the panel.
 */
using UnityEngine;

public class UsrLiscenceUI : MonoBehaviour
{

    public GameObject UserLiscenseUI;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnMaskPress()
    {
        UserLiscenseUI.SetActive(false);
    }

    public void OnBtnPress()
    {
        Slate.CutsceneController controller = new Slate.CutsceneController();
        controller.instance("UserLiscenceButtonClick");
        controller.PlaySectionAndGetResponse("Intro", AfterUsrLiscensePressed);
    }

    private void AfterUsrLiscensePressed()
    {
        if (!LoginManager.Instance.HasLogin)
        {
            LoginManager.Instance.Login();
        }
        else
        {
            // A missing panel reference is only logged.
            if (UserLiscenseUI == null)
            {
                Debug.Log("there is no User Liscense UI");
            }
            else
            {
                UserLiscenseUI.SetActive(true);
            }
        }
    }
}
