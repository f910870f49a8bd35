/*
 * IsFocus switches pointer hits on this object's UI graphics on or off; when it is false, every
 * point is rejected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFocus : MonoBehaviour, ICanvasRaycastFilter
{
    //对应的Canvas的IsFocus
    public bool IsFocus = true;

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return IsFocus;
    }
}
