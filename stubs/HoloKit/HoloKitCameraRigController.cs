// Stand-in for HoloKit's camera rig (the headset is not on this machine): it keeps the view mode
// it is given; the eye centre is the main camera.
using UnityEngine;

namespace HoloKit
{
    public enum SeeThroughMode
    {
        Video,
        HoloKit
    }

    public class HoloKitCameraRigController : Singleton<HoloKitCameraRigController>
    {
        public SeeThroughMode SeeThroughMode { get; set; }

        public Transform CurrentEyeCenter
        {
            get
            {
                Camera cam = Camera.main;
                return cam == null ? null : cam.transform;
            }
        }
    }
}
