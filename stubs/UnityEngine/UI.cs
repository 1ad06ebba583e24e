// A stand-in for the Unity engine: UnityEvents, the UI components, and the event system, whose
// pointer is over the UI object that the host points at (Host.pointer).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ToList().ForEach(call => call());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) => calls.ToList().ForEach(call => call(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Text : UIBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : UIBehaviour
    {
        public Sprite sprite;
    }

    public class RawImage : UIBehaviour
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour, ISelectHandler
    {
        public virtual void OnSelect(BaseEventData eventData) { }

        protected bool IsHighlighted() => Host.pointer == gameObject;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => m_Value;
            set
            {
                // It clamps to 0 to 1 only, since this stub has no minValue or maxValue, while
                // Unity clamps to those limits.
                value = Mathf.Clamp01(value);
                if (value == m_Value)
                    return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [SerializeField] int m_Value;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get => m_Value;
            set
            {
                // Any integer is accepted here, while Unity clamps the value to the indices of the
                // dropdown's options.
                if (value == m_Value)
                    return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnDestroy() { }
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        GameObject selected;

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == this.selected)
                return;
            this.selected = selected;
            // Only the newly selected object gets OnSelect; the previously selected one gets no
            // OnDeselect, unlike Unity.
            foreach (ISelectHandler handler in selected == null ? new ISelectHandler[0] : selected.components.OfType<ISelectHandler>().ToArray())
                handler.OnSelect(new BaseEventData(this));
        }
    }

    public class BaseInputModule : UIBehaviour { }

    public class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        /// <summary>The mouse's (id kMouseLeftId) is over the UI object that the host points at, while it is shown.</summary>
        protected PointerEventData GetLastPointerEventData(int id) => new PointerEventData(GetComponent<EventSystem>())
        {
            pointerCurrentRaycast = new RaycastResult { gameObject = Host.pointer != null && Host.pointer.activeInHierarchy ? Host.pointer : null },
        };
    }

    public class StandaloneInputModule : PointerInputModule { }
}
