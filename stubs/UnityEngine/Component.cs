// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity is not on this machine):
// the engine calls a script's messages (Awake, Start, Update ...) by name, as Unity does.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Components hold the object they were attached to and pass their lookups, tag and name
    /// through to it; a Behaviour reports each real change of its enabled flag to Engine, and
    /// MonoBehaviour hands coroutines and delayed calls to Engine as well. Coroutine and
    /// WaitForSeconds only carry the state that Engine reads and writes as it resumes them.
    /// </summary>
    public class Component : Object
    {
        GameObject _gameObject;

        internal void Attach(GameObject go) { _gameObject = go; }
        internal override bool IsAlive() { return !destroyed && _gameObject != null && !_gameObject.destroyed; }

        public GameObject gameObject { get { return IsAlive() || destroyed ? _gameObject : null; } }
        public Transform transform { get { return _gameObject == null ? null : _gameObject.transform; } }

        public override string name
        {
            get { return _gameObject == null ? "" : _gameObject.name; }
            set { if (_gameObject != null) _gameObject.name = value; }
        }

        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }

        public void SendMessageUpwards(string methodName, object value)
        {
            int received = 0;
            for (Transform t = transform; t != null; t = t.parent) received += t.gameObject.Deliver(methodName, value);
            if (received == 0) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && IsAlive() && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.AnyInstance).Invoke(this, null));
        }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object waitingOn;
        internal float resumeAt;
        internal int frame;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
