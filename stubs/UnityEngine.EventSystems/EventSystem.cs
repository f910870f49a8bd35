// Stand-in for UnityEngine.EventSystems (Unity is not on this machine): the current event system
// and its selection, pointer event data, and ExecuteEvents, which hands an event to the handlers
// on an object (a button's click calls its onClick).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : UIBehaviour
    {
        // The first one on an active object.
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (handler, eventData) => handler.OnPointerClick((PointerEventData)eventData); }
        }

        // Every handler of that kind on the object, if the object is active and the handler enabled;
        // a handler that throws is logged and the others still run.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool handled = false;
            foreach (T handler in target.GetComponents<T>())
            {
                Behaviour b = handler as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                try { functor(handler, eventData); }
                catch (System.Exception e) { Debug.LogException(e); }
                handled = true;
            }
            return handled;
        }
    }
}
