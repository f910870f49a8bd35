using UnityEngine;

/// <summary>
/// Pushes the inspector Speed and Width into a cloud particle system each frame. It writes a module
/// only when the value differs from the last one applied.
/// </summary>
public class CloudController : MonoBehaviour {
    public ParticleSystem Cloud;
    /// <summary>
    /// 控制移动速度
    /// </summary>
    public float Speed;
    /// <summary>
    /// 循环区域的宽度
    /// </summary>
    public float Width;

    private ParticleSystem.MainModule _main;
    private ParticleSystem.ShapeModule _shape;
    private float _oldSpeed;
    private Vector3 _oldBox;

    void Start () {
        _main =Cloud.main;
        _shape = Cloud.shape;
        _oldSpeed = _main.startSpeed.constant;
        // Baselines come from the particle system, so inspector values that differ from them are
        // applied on the first Update.
        _oldBox = _shape.scale;
	}
	
	void Update () {
        SetSpeed();
        SetWidth();
    }

    private void SetSpeed()
    {
        if (Mathf.Approximately(Speed, _oldSpeed))
            return;
      
        // Particle modules are structs that point at the live system, so assigning through the
        // cached _main changes the particle system itself.
        _main.startSpeed = Speed;
        _oldSpeed = Speed;
    }

    private void SetWidth()
    {
        // Width drives only the shape's Z scale; X and Y keep the values read in Start.
        if (Mathf.Approximately(Width, _oldBox.z))
            return;

        _oldBox.z = Width;
        _shape.scale = _oldBox;
    }
}
