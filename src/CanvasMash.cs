using UnityEngine;

/// <summary>
/// Replaces the canvas renderer mesh with the assigned one at start.
/// </summary>
public class CanvasMash : MonoBehaviour
{
    //编辑器预填属性
    public Mesh _mesh;

    // Use this for initialization
    void Start ()
    {
        GetComponent<CanvasRenderer>().SetMesh(_mesh);
    }
    
    // Update is called once per frame
    void Update ()
    {
		
	}
}
