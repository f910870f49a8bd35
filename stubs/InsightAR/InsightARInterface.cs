// Stand-in for the InsightAR SDK's session (the device and its AR are not on this machine): a
// plain device: once started the session tracks, and on a later frame (the SDK's Update) it
// reports one floor plane through the plane events; a start or reset first removes the plane an
// earlier session reported.
using System;
using UnityEngine;

namespace InsightAR
{
    public enum InsightARState
    {
        InsightARState_Uninitialized,
        InsightARState_Tracking,
        InsightARState_Track_Limited
    }

    public enum AR_SDK_TYPE
    {
        ARCORE
    }

    public class InsightARSettings
    {
        public AR_SDK_TYPE preferARSDK_type;
        public GoogleARCore.ARCoreSessionConfig config;
        public string configPath;
    }

    public class InsightARInterface
    {
        public static event Action<InsightARPlaneAnchor> planeAddedAction;
        public static event Action<InsightARPlaneAnchor> planeUpdatedAction;
        public static event Action<InsightARPlaneAnchor> planeRemovedAction;

        static InsightARInterface _interface;
        static int _planeCount;

        // The frame from which the plane is reported; -1 when none is waiting.
        int _reportFrame = -1;
        InsightARPlaneAnchor _plane;
        bool _planeReported;

        /// <summary>Settable by the host or a test, as a device losing or regaining track.</summary>
        public InsightARState CurrentState { get; set; }

        // A new process: no session and no one listening.
        internal static void Reset()
        {
            planeAddedAction = planeUpdatedAction = planeRemovedAction = null;
            _interface = null;
        }

        public static InsightARInterface GetInterface()
        {
            if (_interface == null)
            {
                _interface = new InsightARInterface();
            }
            return _interface;
        }

        public void StartAR(InsightARSettings settings)
        {
            if (_planeReported)
            {
                _planeReported = false;
                if (planeRemovedAction != null)
                {
                    planeRemovedAction(_plane);
                }
            }
            CurrentState = InsightARState.InsightARState_Tracking;
            _reportFrame = Time.frameCount + 1;
        }

        public void StopAR()
        {
            CurrentState = InsightARState.InsightARState_Uninitialized;
            _reportFrame = -1;
        }

        public void ResetAR()
        {
            StartAR(null);
        }

        // The camera and the video background are drawn by the device; nothing to draw here.
        public void SetupCamera(Behaviour camera)
        {
        }

        public void TurnOnOffARBackground(bool on)
        {
        }

        public void UpdateARBackground()
        {
        }

        public void Update()
        {
            if (_reportFrame < 0 || Time.frameCount < _reportFrame)
            {
                return;
            }
            _reportFrame = -1;
            // A square metre of floor, a metre and a half below where the session started.
            _plane = new InsightARPlaneAnchor();
            _plane.identifier = "plane-" + (++_planeCount);
            _plane.center = new Vector3(0f, -1.5f, 0f);
            _plane.rotation = Quaternion.identity;
            _plane.extent = new Vector3(1f, 1f, 1f);
            _plane.isValid = true;
            _planeReported = true;
            if (planeAddedAction != null)
            {
                planeAddedAction(_plane);
            }
        }
    }
}
