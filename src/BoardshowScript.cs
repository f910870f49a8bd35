using UnityEngine;

public class BoardshowScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// -1 is passed through to ShowActiveItems as given.
    /// </summary>
    public void ShowLevelSelectItems()
    {
        LevelSelectManager.Instance.ShowActiveItems(-1);
    }
}
