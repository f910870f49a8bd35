/*
 * Shows the user agreement once at a time. A second copy destroys itself in Awake, agreeing
 * reports to LoginManager, and disagreeing quits the application.
 */
using UnityEngine;

public class UserAgreementManager : MonoBehaviour {

    private static UserAgreementManager _inst = null;

    void Awake () {
        // Unity's null check treats a destroyed object as null, so after the accepted window is
        // destroyed a new one can open.
        if(_inst!=null)
        {
            Debug.Log("User Agreement Has been Opened!!!");
            Destroy(gameObject);
            return;
        }
        _inst = this;
	}
	void Start () {
	}
	
	void Update () {
	
	}
    public void onDisagreeClick()
    {
        Application.Quit();
    }
    public void onAgreeClick()
    {
        // LoginManager is notified before this window is destroyed.
        LoginManager.Instance.UserAgreeCallback();
        Destroy(gameObject);
    }
}
