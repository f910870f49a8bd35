// Stand-in for UnityEngine.UI's Selectable, Button and CanvasScaler (Unity is not on this
// machine): a click (ExecuteEvents with pointerClickHandler) on an active, enabled button calls
// the method wired in the inspector (Engine.Wire), then its onClick listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] Graphic m_TargetGraphic;

        // The target graphic, else the Image on the same object.
        public Image image { get { return m_TargetGraphic as Image ?? GetComponent<Image>(); } }

        public void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick;
        int _onClickOwner;
        // The call wired in the inspector (Engine.Wire), copied with the button.
        internal MonoBehaviour persistentTarget;
        internal string persistentMethod;

        // Listeners are added at run time and belong to this button: a copy made by Instantiate
        // starts with none.
        public ButtonClickedEvent onClick
        {
            get
            {
                if (_onClickOwner != GetInstanceID())
                {
                    m_OnClick = new ButtonClickedEvent();
                    _onClickOwner = GetInstanceID();
                }
                return m_OnClick;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled) return;
            if (persistentTarget != null) Engine.Send(persistentTarget, persistentMethod, null, false);
            onClick.Invoke();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float referencePixelsPerUnit { get; set; } = 100f;
    }
}
