using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 获得此场景中有关信息
/// </summary>
public class SceneData : MonoBehaviour
{
    public List<GameObject> _interActiveGameObject;
    public List<GameObject> _mechanismObjs;
    public List<GameObject> _keyObjs;
    // Use this for initialization
    void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
