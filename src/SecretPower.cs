/*
 * Pins this object's local position and scale to their values at Awake, restoring them each
 * LateUpdate while the static fightWithSecretPower flag is set; Awake turns that flag on.
 */
using UnityEngine;

public class SecretPower : MonoBehaviour
{
    /// <summary>
    /// 防止敌人播放攻击动作时，改变位置
    /// </summary>
    private Vector3 _lockPosition;
    private Vector3 _lockScale;

    public static bool fightWithSecretPower;

    void Awake()
    {
        _lockPosition = this.transform.localPosition;
        _lockScale = this.transform.localScale;
        fightWithSecretPower = true;
    }

    void LateUpdate()
    {
        if(fightWithSecretPower)
        {
            transform.localPosition = _lockPosition;
            transform.localScale = _lockScale;
        }
    }
}
