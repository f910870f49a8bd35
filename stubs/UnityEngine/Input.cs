// Stand-in for UnityEngine.Input (Unity is not on this machine): keys, mouse and touches come
// from the host or a test through Engine.Press, Engine.Mouse and Engine.Touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27, A = 97, C = 99, D = 100, E = 101, F = 102, H = 104, Q = 113, R = 114, T = 116,
        U = 117, W = 119, X = 120, Y = 121, Z = 122, Home = 278
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _queued = new HashSet<KeyCode>();
        static HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        static Touch[] _queuedTouches;
        static Touch[] _touches = new Touch[0];
        static bool? _queuedButton;
        static bool _button, _buttonDown, _buttonUp;
        static Vector3 _queuedMouse;

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }

        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked, so any other button gives false here and in GetMouseButtonUp,
        /// unlike Unity, which also reports the right (1) and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && _buttonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _buttonUp; }

        internal static void Reset()
        {
            _queued.Clear();
            _down.Clear();
            _up.Clear();
            _queuedTouches = null;
            _touches = new Touch[0];
            _queuedButton = null;
            _button = _buttonDown = _buttonUp = false;
            mousePosition = Vector3.zero;
        }

        internal static void QueueKey(KeyCode key) { _queued.Add(key); }
        internal static void QueueTouches(Touch[] t) { _queuedTouches = t; }

        internal static void QueueMouse(Vector3 position, bool down)
        {
            _queuedMouse = position;
            _queuedButton = down;
        }

        internal static void BeginFrame()
        {
            _up = _down;
            _down = new HashSet<KeyCode>(_queued);
            _queued.Clear();
            _touches = _queuedTouches ?? new Touch[0];
            _queuedTouches = null;
            _buttonDown = _buttonUp = false;
            if (_queuedButton.HasValue)
            {
                mousePosition = _queuedMouse;
                _buttonDown = _queuedButton.Value && !_button;
                _buttonUp = !_queuedButton.Value && _button;
                _button = _queuedButton.Value;
                _queuedButton = null;
            }
        }
    }
}
