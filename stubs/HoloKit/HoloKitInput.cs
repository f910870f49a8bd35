// Stand-in for HoloKit's headset input (the headset and its remote are not on this machine): its
// keys are the stand-in keyboard's keys of the same letters.
using UnityEngine;

namespace HoloKit
{
    public enum HoloKitKeyCode
    {
        A = KeyCode.A, C = KeyCode.C, D = KeyCode.D, E = KeyCode.E, F = KeyCode.F, H = KeyCode.H, Q = KeyCode.Q,
        R = KeyCode.R, T = KeyCode.T, U = KeyCode.U, W = KeyCode.W, X = KeyCode.X, Y = KeyCode.Y, Z = KeyCode.Z
    }

    /// <summary>The scene's one T, found or else made on first use.</summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }
    }

    public class HoloKitInputManager : Singleton<HoloKitInputManager>
    {
        public bool GetKeyDown(HoloKitKeyCode key)
        {
            return Input.GetKeyDown((KeyCode)key);
        }
    }
}
