// Stand-in for Slate's Cutscene component (Slate is not on this machine): a blank cutscene with no
// tracks, so a section of any name exists and its length is 0 unless the scene sets one. A play,
// whatever its range, section or direction, runs for the length (seconds of unpaused play,
// currentTime counting them) and at least until the cutscene's first Update on a later frame, then
// ends and calls its callback, never inside the call that started it; in Loop wrap mode it starts
// again instead and never ends by itself. Pause holds a play until Resume; Stop ends it without
// calling back; a new play replaces the one running.
using System;
using UnityEngine;

namespace Slate
{
    public class Cutscene : MonoBehaviour
    {
        public enum WrapMode { Once, Loop }

        public enum StopMode { Skip }

        public enum PlayingDirection { Forwards, Backwards }

        public WrapMode defaultWrapMode = WrapMode.Once;
        public float playbackSpeed = 1f;

        bool _active;
        bool _paused;
        int _startFrame;
        float _time;
        WrapMode _wrapMode;
        Action _callback;

        public float length { get; set; }
        public float currentTime { get { return _time; } }
        public bool isActive { get { return _active; } }
        public bool isPaused { get { return _paused; } }

        public void Play() { Play(0f); }

        public void Play(float startTime)
        {
            Play(startTime, length, defaultWrapMode, null, PlayingDirection.Forwards);
        }

        public void Play(float startTime, float endTime, WrapMode wrapMode, Action callback, PlayingDirection playDirection)
        {
            _active = true;
            _paused = false;
            _startFrame = Time.frameCount;
            _time = 0f;
            _wrapMode = wrapMode;
            _callback = callback;
        }

        public void PlaySection(string sectionName) { PlaySection(sectionName, defaultWrapMode, null); }

        public void PlaySection(string sectionName, WrapMode wrapMode, Action callback)
        {
            Play(0f, length, wrapMode, callback, PlayingDirection.Forwards);
        }

        public void PlayFromSection(string sectionName) { Play(0f); }

        // Plays the span from startTime to endTime backwards, from its end to its start.
        public void PlayReverse(float startTime, float endTime)
        {
            Play(startTime, endTime, defaultWrapMode, null, PlayingDirection.Backwards);
        }

        // Nothing to evaluate: there are no tracks.
        public void Sample(float time) { }

        public void Stop() { Stop(StopMode.Skip); }

        public void Stop(StopMode stopMode)
        {
            _active = false;
            _paused = false;
            _callback = null;
        }

        public void Pause()
        {
            if (_active) _paused = true;
        }

        public void Resume()
        {
            if (!_paused) return;
            _paused = false;
            _startFrame = Time.frameCount;
        }

        void Update()
        {
            if (!_active || _paused || Time.frameCount == _startFrame) return;
            _time += Time.deltaTime;
            if (_time < length) return;
            if (_wrapMode == WrapMode.Loop)
            {
                _time = 0f;
                return;
            }
            _active = false;
            Action callback = _callback;
            _callback = null;
            if (callback != null) callback();
        }
    }
}
