using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for UI handlers; InitUI runs in Awake, so the references are ready before InitData is
/// called.
/// </summary>
public abstract class BaseUIHandler : MonoBehaviour {
    protected abstract void InitUI();
    public abstract void InitData(NewUIManager.UIConfig data);
    public abstract void ShowUI();
    public abstract void HideUI();
    public abstract void DestroyUI();

	// Use this for initialization
	void Awake () {
        InitUI();
	}
	
    void Start ()
    {
    }

	// Update is called once per frame
	void Update () {
		
	}
}
