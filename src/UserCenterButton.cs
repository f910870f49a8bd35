using UnityEngine;

public class UserCenterButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _redSpot;

    // Use this for initialization
    void Start()
    {
        LoginManager.Instance.UpdateRedSpotAction += UpdateRedSpot;
        //after register action, then update, if there is any redspot in UpdateRedSpot function, update button will not ignore it
        LoginManager.Instance.UpdateRedSpot();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// True shows the unread marker, false hides it.
    /// </summary>
    void UpdateRedSpot(bool hasNewNotification)
    {
        _redSpot.SetActive(hasNewNotification);
    }

    public void OnPressed()
    {
        Debug.Log("Open User Center");
        //make a click effect
        Slate.CutsceneController controller = new Slate.CutsceneController();
        controller.instance("UserCenterButtonClick");
        // Login or the user center opens only after the click animation's Intro section finishes.
        controller.PlaySectionAndGetResponse("Intro", AfterUserCenterPress);
    }

    private void AfterUserCenterPress()
    {
        // A press while logged out starts login instead of opening the center.
        if (!LoginManager.Instance.HasLogin)
        {
            LoginManager.Instance.Login();
        }
        else
        {
            LoginManager.Instance.OpenUserCenter();
        }
    }

    void OnDestroy()
    {
        // Unsubscribes so the long-lived LoginManager stops calling into a destroyed button.
        LoginManager.Instance.UpdateRedSpotAction -= UpdateRedSpot;
    }
}
