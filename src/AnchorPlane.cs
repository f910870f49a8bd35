/*
 * A plane object that destroys its own GameObject when Hide is called; its state is only ever set
 * to Active, so every Hide call destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnchorPlane : MonoBehaviour
{
    private AnchorState _state;

    void Start()
    {

        _state = AnchorState.Active;

    }

    void Update()
    {
       
         
        
    }

    public void Hide()
    {
 
        Debug.Log("######### enter hide"); 

        if (_state != AnchorState.Hide)
        {
            Debug.Log("######### before destroy");
            
            Destroy(gameObject);
        }
    }

    private enum AnchorState
    {
        Active = 1,
        Hide,
    }
}
