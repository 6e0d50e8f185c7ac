// Stand-in for the Unity engine: UI components, UnityEvent and the event system.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1;
        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>Runtime listeners, called in the order added; Invoke calls those present when it starts.</summary>
    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    [System.Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        [SerializeField] float m_FillAmount = 1;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// This has no interactable flag, transition or navigation, unlike Unity's Selectable, so every
    /// button and slider here always accepts input.
    /// </summary>
    public class Selectable : MonoBehaviour { }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    /// <summary>Value clamped to minValue..maxValue; a change raises onValueChanged.</summary>
    public class Slider : Selectable
    {
        [SerializeField] float m_Min, m_Max = 1, m_Value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();
        public float minValue { get => m_Min; set { m_Min = value; this.value = m_Value; } }
        public float maxValue { get => m_Max; set { m_Max = value; this.value = m_Value; } }

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, m_Min, m_Max);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class PointerEventData
    {
        /// <summary>
        /// The event system is ignored and no position, button or other data is kept, unlike
        /// Unity's PointerEventData; the tests pass null in its place.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    /// <summary>The enabled EventSystem is current; it keeps the selected (focused) object.</summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        /// <summary>
        /// Only the first EventSystem enabled becomes current. Disabling it leaves current null
        /// even when another one is still enabled, where Unity falls back to that other one.
        /// </summary>
        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}
