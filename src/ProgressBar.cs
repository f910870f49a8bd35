/*
 * Drives a progress bar built from three meshes whose materials are scrolled and tinted to show
 * this bar's percent and fade it in or out. In each LateUpdate while in HoloKit mode, it reads the
 * percent from GameManager by _id, scrolls the wave, updates the full and click effects, and fades
 * the alpha. Only the bar whose ID equals the shared static current key point fades in or reacts
 * to input. At 0.8 or more it clears the mech input flag on the shared HoloLevelPlayController
 * control mode. The flag is set again when the bar drops below 0.8, is clicked, or is hidden.
 * Start must run first, because it caches the materials and base colors that every other method
 * uses.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
  /// <summary>
  /// Static and write-only, so one assignment chooses the active bar for every instance at once.
  /// </summary>
  public static int CurKeyPointID {set {_curKeyId = value;}}
  public int ID { get{ return _id;} set {_id = value;}}
  static int _curKeyId;
  [SerializeField]
  public GameObject _waveLine;
  public GameObject _blueWater;
  public GameObject _background;
  public GameObject _FullEffect;
  public GameObject _ClickEffect;
  public GameObject _Btn;
  Material        _progressMat1;
  Material        _progressMat2;
  Material        _bgMat;
  Color           _waveLineColor;
  Color           _blueWaterColor, _bgColor;
  public float    _fadeTime;
  float           _alpha;
  float           _progressRate;
  float           _progressFullThreshold;
  int             _id;
  float           _waveParm;
  public float    _waveSpeed;
  bool            _pressed = false;
	// Use this for initialization
	public void Start ()
  {
    // Reading .material gives each renderer its own material instance, so tinting this bar leaves
    // other bars unchanged.
    _progressMat1 = _waveLine.GetComponent<MeshRenderer>().material;
    _progressMat2 = _blueWater.GetComponent<MeshRenderer>().material;
    _bgMat        = _background.GetComponent<MeshRenderer>().material;
    // The original colors are kept so SetBarAlpha always scales these base alphas instead of
    // compounding earlier changes.
    _waveLineColor = _progressMat1.GetColor("_Color");
    _blueWaterColor = _progressMat2.GetColor("_Color");
    _bgColor = _bgMat.GetColor("_Color");
    _alpha = 1;
    _progressRate = 0;
    _progressFullThreshold = 0.8f;
    // _alpha was set to 1 just above, so SetBarAlpha(0) inside Hide does not hit its equality
    // early-return and really writes transparent colors.
    Hide();
    HoloModeSwitch.Instance.CloseHoloKitModeAction += Hide;
    _waveParm = 0;
    _pressed = false;
  }

  void LateUpdate()
  {
    if (!HoloModeSwitch.Instance.InHoloKitMode) return;

	  _progressRate = GameManager.instance.onCalEffectPercent(_id);
    _waveParm += Time.deltaTime * _waveSpeed;
    // A negative percent marks the bar finished. The wave and effects are then skipped, but
    // AlphaFade still runs and fades the bar out, since it needs a percent above 0 to fade in.
    if(!IsFinished())
    {
      SetWave(_waveParm, _progressRate);
      SetFullEffect();
      SetPressEffect();
    }
    AlphaFade();
  }

  void SetPressEffect()
  {
          bool isTriggerEnabled = (HoloLevelPlayController.Instance._controlMode & HoloLevelPlayController.HoloLevelPlayControlMode.ENABLE_TRIGGER_INPUT) > 0;
          // A press starts only on the frame button A goes down while every condition holds.
          if(isTriggerEnabled && IsCurKeyPoint() && _progressRate >= _progressFullThreshold && !_pressed &&
               HoloLogicBtnManager.Instance.GetKeyDown(HoloLogicBtnManager.HoloInputLogicBtn.BTNA))
          {
                  _ClickEffect.SetActive(true);
                  _pressed = true;
          }
          else if(_pressed)
          {
                  // The press ends as soon as any starting condition lapses or the button is
                  // released.
                  if(!isTriggerEnabled || !IsCurKeyPoint() || _progressRate < _progressFullThreshold || HoloLogicBtnManager.Instance.GetKeyUp(HoloLogicBtnManager.HoloInputLogicBtn.BTNA))
                  {
                          _ClickEffect.SetActive(false);
                          _pressed = false;
                  }
          }
  }
  void SetFullEffect()
  {
    if(IsCurKeyPoint() && _progressRate >= _progressFullThreshold)
    {
            HoloLevelPlayController.Instance._controlMode &= ~HoloLevelPlayController.HoloLevelPlayControlMode.ENABLE_MECH_INPUT;
            if(!_FullEffect.activeInHierarchy)
            {
                    _FullEffect.SetActive(true);
            }
    }
    else
    {
      // The flag is set again only when the effect goes from active to inactive, so it is not
      // forced on every frame.
      if(_FullEffect.activeInHierarchy)
      {
        _FullEffect.SetActive(false);
        HoloLevelPlayController.Instance._controlMode |= HoloLevelPlayController.HoloLevelPlayControlMode.ENABLE_MECH_INPUT;
      }
    }
  }
  bool IsCurKeyPoint()
  {
    return (_id == _curKeyId);
  }
  bool IsFinished()
  {
    return _progressRate < 0;
  }
  void AlphaFade(){
    float alpha = 0;
    if(IsCurKeyPoint() && _progressRate > 0)
    {
      // For example, with _fadeTime 0.5 and a 0.016 s frame, alpha rises 0.032 per frame and
      // reaches 1 after about 0.5 s. SetBarAlpha clamps any overshoot.
      alpha = _alpha + Time.deltaTime / _fadeTime;
      SetBarAlpha(alpha);
    }
    else
    {
      alpha = _alpha - Time.deltaTime / _fadeTime;
      SetBarAlpha(alpha);
    }
  }

  void SetWave(float waveParm, float effectPercent)
  {
    // Fully transparent bars skip the texture scroll.
    if(_alpha <= 0) return;
    waveParm = waveParm - 0.5f;
    // Maps percent to a vertical offset: 0 gives 0.4, 0.5 gives 0.2, and 1 gives 0.
    effectPercent = 0.4f + effectPercent * -0.4f;
    _progressMat1.SetTextureOffset("_Maintex",new Vector2(waveParm, effectPercent));
    _progressMat2.SetTextureOffset("_Maintex",new Vector2(waveParm, effectPercent));
  }

  /// <summary>
  /// Returns true only for the current, pressed, full bar. It then hides the bar and gives back
  /// mech input, though AlphaFade raises the alpha again on later frames while the bar stays
  /// current with a positive percent.
  /// </summary>
  public bool OnClick()
  {
    if(!IsCurKeyPoint()) return false;
    if(!_pressed) return false;
    if(_progressRate >= _progressFullThreshold)
    {
            _FullEffect.SetActive(false);
            _ClickEffect.SetActive(false);
            SetBarAlpha(0);
            HoloLevelPlayController.Instance._controlMode |= HoloLevelPlayController.HoloLevelPlayControlMode.ENABLE_MECH_INPUT;
            return true;
    }
    return false;
  }

  void SetBarAlpha(float alpha)
  {
    // Clamps to 0 to 1 and returns early when unchanged, so steady frames issue no SetColor calls.
    alpha = alpha < 0?0:(alpha > 1?1:alpha);
    if(alpha == _alpha) return;
    _alpha = alpha;
    Color waveLineColor = new Color( _waveLineColor.r,_waveLineColor.g,_waveLineColor.b,_alpha * _waveLineColor.a);
    _progressMat1.SetColor("_Color",waveLineColor); 
    Color blueWaterColor = new Color(_blueWaterColor.r,_blueWaterColor.g,_blueWaterColor.b,_alpha * _blueWaterColor.a);
    _progressMat2.SetColor("_Color",blueWaterColor); 
    Color bgColor = new Color(_bgColor.r, _bgColor.g, _bgColor.b, _alpha * _bgColor.a);
    _bgMat.SetColor("_Color", bgColor);
  }

  void Hide()
  {
    SetBarAlpha(0);
    // A full bar had taken mech input away; hiding it gives the input back.
    if(_FullEffect && _FullEffect.activeSelf) HoloLevelPlayController.Instance._controlMode |= HoloLevelPlayController.HoloLevelPlayControlMode.ENABLE_MECH_INPUT;
    if(_FullEffect) _FullEffect.SetActive(false);
    if(_ClickEffect) _ClickEffect.SetActive(false);
  }

}
