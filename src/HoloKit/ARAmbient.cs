/*
 * Declares a MonoBehaviour with a light field and an AR session interface field, and an empty
 * Start method.
 */
using UnityEngine;
using UnityEngine.XR.iOS;
using UnityEngine.SceneManagement;

namespace HoloKit
{
        public class ARAmbient : MonoBehaviour
        {
                Light l;
                UnityARSessionNativeInterface m_Session;

                // Use this for initialization
                public void Start()
                {

                }
        }
}
