using UnityEngine;

/// <summary>
/// Keeps its object across scene loads (the AR planes are added with it).
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
