using UnityEngine;

/// <summary>
/// Scene singleton over the sky materials: SceneLoader picks the sky (0 for the base levels, 1
/// for the DLC), Home fades it in over the camera video, going back to the map fades it out, and
/// the easter egg tints it.
/// </summary>
public class SkyboxController : MonoBehaviour
{
    private static SkyboxController _instance;

    public static SkyboxController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SkyboxController>();
            }
            return _instance;
        }
    }

    public Material[] skyboxes;
    public float fadeTime = 1.0f;

    private int _index;
    // 0 hidden (only the video shows), 1 fully shown.
    private float _alpha;
    private float _targetAlpha;

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        Apply();
    }

    void Update()
    {
        if (_alpha == _targetAlpha)
        {
            return;
        }
        float step = fadeTime > 0 ? Time.deltaTime / fadeTime : 1.0f;
        _alpha = _targetAlpha > _alpha ? Mathf.Min(_targetAlpha, _alpha + step) : Mathf.Max(_targetAlpha, _alpha - step);
        Apply();
    }

    public void SetSkybox(int index)
    {
        _index = index;
        Apply();
    }

    public void FadeIn()
    {
        _targetAlpha = 1.0f;
    }

    public void FadeOut()
    {
        _targetAlpha = 0.0f;
    }

    public void SetColor(Color color)
    {
        if (skyboxes != null && _index < skyboxes.Length && skyboxes[_index] != null)
        {
            skyboxes[_index].SetColor("_Color", color);
        }
    }

    /// <summary>
    /// Only the chosen sky shows; the others stay hidden.
    /// </summary>
    private void Apply()
    {
        if (skyboxes == null)
        {
            return;
        }
        for (int i = 0; i < skyboxes.Length; i++)
        {
            if (skyboxes[i] != null)
            {
                skyboxes[i].SetFloat("_Alpha", i == _index ? _alpha : 0.0f);
            }
        }
    }
}
