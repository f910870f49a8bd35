/*
 * Marks a collider-bearing object as a gaze target, exposing inspector events for gaze enter and
 * exit and for listed keys pressed while gazed at.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HoloKit
{
    [RequireComponent(typeof(Collider))]
    public class HoloKitGazeTarget : MonoBehaviour
    {
        [Header("Gaze Callbacks")]
        public UnityEvent GazeEnter;
        public UnityEvent GazeExit;

        [Header("Input Handling on Gaze")]
        public HoloKitKeyCode[] KeysToListenOnGaze;
        public GazeKeyEvent KeyDownOnGaze;
    }

    [Serializable]
    public class GazeKeyEvent : UnityEvent<HoloKitKeyCode> { }
}
