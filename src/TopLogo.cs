/*
 * Turns this object to the main camera's rotation each frame and, when _scaleSwitch is on, scales
 * it in proportion to its distance from the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopLogo : MonoBehaviour
{
  private Camera _mainCam;
  public bool _scaleSwitch = true;
  public Vector3 _stdScale;
  public List<GameObject> _3dEffectCom;
  private List<Vector3> _initScale;
  void Start()
  {
    _mainCam = Camera.main;
    _initScale = new List<Vector3>();
    for(int i = 0; i < _3dEffectCom.Count; i++)
    {
      _initScale.Add(_3dEffectCom[i].transform.localScale);
    }
  }

  void Update()
  {
    transform.rotation = _mainCam.transform.rotation;
    if(_scaleSwitch)
    {
      // For example, at 10 units away the scale is 10 × 0.1 × _stdScale, which is exactly
      // _stdScale.
      transform.localScale = (_mainCam.transform.position - transform.position).magnitude * 0.1f * _stdScale;
    }
  }
}
