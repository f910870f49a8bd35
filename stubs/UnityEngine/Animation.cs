// Stand-in for UnityEngine's Animator, ParticleSystem and AnimationCurve (Unity is not on this
// machine): nothing moves; an animator keeps the state played and its parameters, a particle
// system keeps its settings (its modules are handles that write through to it) and whether it
// plays, a curve interpolates its keys linearly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        string _state;

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            _state = stateName;
            Engine.StatePlayed(this, stateName);
        }

        // A copy made by Instantiate gets its own parameters.
        public void SetBool(string name, bool value) { _bools = new Dictionary<string, bool>(_bools) { [name] = value }; }
    }

    public sealed class ParticleSystem : Component
    {
        MinMaxCurve _startSpeed = 5f, _startLifetime = 5f, _rateOverTime = 10f;
        Vector3 _shapeScale = Vector3.one;
        int _cycleCount = 1;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(this); } }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }

            public MinMaxCurve startSpeed { get { return _ps._startSpeed; } set { _ps._startSpeed = value; } }
            public MinMaxCurve startLifetime { get { return _ps._startLifetime; } set { _ps._startLifetime = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem _ps;
            internal ShapeModule(ParticleSystem ps) { _ps = ps; }

            public Vector3 scale { get { return _ps._shapeScale; } set { _ps._shapeScale = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _ps;
            internal EmissionModule(ParticleSystem ps) { _ps = ps; }

            public MinMaxCurve rateOverTime { get { return _ps._rateOverTime; } set { _ps._rateOverTime = value; } }
        }

        public struct TextureSheetAnimationModule
        {
            readonly ParticleSystem _ps;
            internal TextureSheetAnimationModule(ParticleSystem ps) { _ps = ps; }

            public int cycleCount { get { return _ps._cycleCount; } set { _ps._cycleCount = value; } }
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }
        public float value { get; set; }
    }

    // Between two keys the value runs in a straight line; before the first and after the last
    // it stays at that key's value; a curve with no keys gives 0.
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { m_Keys = (Keyframe[])keys.Clone(); }

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time <= b.time) return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
