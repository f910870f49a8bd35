// The player's input, one line at a time, as the host reads it from standard input and the tests
// give it. The forms:
//   Escape, A, D, Y ...       a key pressed (each on a frame of its own)
//   tap X Y                   a tap at a screen point (pixels from the bottom left; 960 540 is the centre)
//   swipe X1 Y1 X2 Y2         a finger drawn across the screen
//   button PATH               a UI button pressed, by its object's path (the UI has no layout here)
//   pose X Y Z RX RY RZ       the device's pose: the AR camera's position and rotation (degrees),
//                             set each frame from then on, as the AR session does
//   wait SECONDS              the lines after it wait that long
//   hold KEY SECONDS [UP]     a key held that long, then let go (a headset key lets go with its
//                             release letter UP: hold Y 1.2 T)
//   pause SECONDS             the app sent to the background that long (real time: no frames
//                             run), then back
//   track lost|found          the AR session loses or regains tracking
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

public class Player
{
    readonly Queue<string> _lines = new Queue<string>();
    // Input taken one step a frame: keys (two presses are two frames), a tap's press and release, a
    // swipe's moves.
    readonly Queue<Action> _frames = new Queue<Action>();
    float _waitUntil;
    string _release;
    bool _posed;
    Vector3 _position;
    Quaternion _rotation;

    public void Add(string line)
    {
        _lines.Enqueue(line.Trim());
    }

    /// <summary>Before each frame: the next step of the input under way, else the lines due; then the pose.</summary>
    public void BeforeFrame()
    {
        if (_frames.Count == 0 && _release != null && Time.time >= _waitUntil)
        {
            Do(_release);
            _release = null;
        }
        if (_frames.Count == 0)
            while (_frames.Count == 0 && _lines.Count > 0 && Time.time >= _waitUntil) Do(_lines.Dequeue());
        if (_frames.Count > 0) _frames.Dequeue()();
        if (_posed && Camera.main != null)
        {
            Camera.main.transform.position = _position;
            Camera.main.transform.rotation = _rotation;
        }
    }

    void Do(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = words.Length > 1 ? words[1] : "";
        KeyCode key;
        switch (words[0])
        {
            case "tap":
                Vector3 point = Numbers(rest);
                _frames.Enqueue(() => Engine.Mouse(point, true));
                _frames.Enqueue(() => Engine.Mouse(point, false));
                break;
            case "swipe":
                Swipe(Numbers(rest), Numbers(rest, 2));
                break;
            case "button":
                GameObject button = GameObject.Find(rest);
                if (button == null) Debug.Log("no button at " + rest);
                else ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                break;
            case "pose":
                _posed = true;
                _position = Numbers(rest);
                _rotation = Quaternion.Euler(Numbers(rest, 3));
                break;
            case "wait":
                _waitUntil = Time.time + Numbers(rest).x;
                break;
            case "hold":
                string[] held = rest.Split(' ');
                Do(held[0]);
                _waitUntil = Time.time + Numbers(held[1]).x;
                _release = held.Length > 2 ? held[2] : "";
                break;
            case "pause":
                Engine.Pause(true);
                System.Threading.Thread.Sleep((int)(Numbers(rest).x * 1000));
                Engine.Pause(false);
                break;
            case "track":
                InsightAR.InsightARInterface.GetInterface().CurrentState = rest == "lost"
                    ? InsightAR.InsightARState.InsightARState_Track_Limited : InsightAR.InsightARState.InsightARState_Tracking;
                break;
            default:
                if (Enum.TryParse(line, true, out key)) _frames.Enqueue(() => Engine.Press(key));
                else Debug.Log("unknown input: " + line);
                break;
        }
    }

    // A finger down at from, ten moves to to, then up.
    void Swipe(Vector3 from, Vector3 to)
    {
        const int moves = 10;
        Vector3 delta = (to - from) / moves;
        _frames.Enqueue(() => Engine.Touches(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began }));
        for (int i = 1; i <= moves; i++)
        {
            Vector3 at = from + delta * i;
            _frames.Enqueue(() => Engine.Touches(new Touch { fingerId = 0, position = at, deltaPosition = delta, phase = TouchPhase.Moved }));
        }
        _frames.Enqueue(() => Engine.Touches(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended }));
    }

    // Up to three numbers from the words, skipping the first few.
    static Vector3 Numbers(string words, int skip = 0)
    {
        string[] parts = words.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        Vector3 v = Vector3.zero;
        for (int i = 0; i < 3 && skip + i < parts.Length; i++) v[i] = float.Parse(parts[skip + i], CultureInfo.InvariantCulture);
        return v;
    }
}
