using UnityEngine;

/// <summary>
/// Scene singleton over the camera's lens-dirt material: DirtAppear splashes the lens (the whale
/// diving in level 1), and the dirt then clears over clearTime seconds.
/// </summary>
public class DirtlensManager : MonoBehaviour
{
    private static DirtlensManager _instance;

    public static DirtlensManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DirtlensManager>();
            }
            return _instance;
        }
    }

    public Material dirtMaterial;
    public float clearTime = 3.0f;

    // 1 just splashed, 0 clean.
    private float _dirt;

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
        if (_dirt <= 0)
        {
            return;
        }
        _dirt = clearTime > 0 ? Mathf.Max(0, _dirt - Time.deltaTime / clearTime) : 0;
        Apply();
    }

    public void DirtAppear()
    {
        _dirt = 1.0f;
        Apply();
    }

    private void Apply()
    {
        if (dirtMaterial != null)
        {
            dirtMaterial.SetFloat("_Intensity", _dirt);
        }
    }
}
