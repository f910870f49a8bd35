using UnityEngine;

public class ClickTargetObject : MonoBehaviour {

    public enum ClickTargetType {
        /// <summary>
        /// Values start at 1, so the default 0 matches no named type.
        /// </summary>
        LevelSelector = 1,
        MmechanismObj,
        BootleAndWaterFull,
        FalseMechanismObj,
        CollectItems
    }

    public int id;
    public ClickTargetType type;

    // Use this for initialization
    void Start () {
		// Without a collider the raycasts in ClickManager could never hit this object.
		if (gameObject.GetComponent<Collider>() == null) {
            gameObject.AddComponent<SphereCollider>();
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
