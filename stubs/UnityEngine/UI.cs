// Stand-in for Unity's UI packages: UnityEngine.UI (Button, Image, LayoutRebuilder),
// UnityEngine.Events (UnityEvent, UnityAction), UnityEngine.EventSystems (pointer handlers,
// PointerEventData, EventSystem) and UnityEngine.Localization (LocalizedString returns its text).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 p_arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction p_call) => _listeners.Add(p_call);
        public void RemoveListener(UnityAction p_call) => _listeners.Remove(p_call);
        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
                listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> p_call) => _listeners.Add(p_call);

        public void Invoke(T0 p_arg0)
        {
            foreach (UnityAction<T0> listener in _listeners.ToArray())
                listener(p_arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData p_eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData p_eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData p_eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem p_eventSystem) { }
    }

    /// <summary>Pointer events reach a scene's objects only while its EventSystem is enabled.</summary>
    public class EventSystem : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;

        /// <summary>A click does nothing on a non-interactable or inactive button.</summary>
        public void OnPointerClick(PointerEventData p_eventData)
        {
            // The event data is ignored, so any pointer button clicks, unlike Unity's Button,
            // which reacts only to the left button and also checks any parent CanvasGroup's
            // interactable setting.
            if (interactable && isActiveAndEnabled)
                onClick.Invoke();
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public static class LayoutRebuilder
    {
        /// <summary>Sizes here are set directly, so there is no layout to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform p_layoutRoot) { }
    }
}

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        [SerializeField] private string _text = string.Empty;

        public LocalizedString() { }
        public LocalizedString(string p_text) => _text = p_text;

        /// <summary>
        /// No locale or table lookup happens here, unlike the Localization package, which reads the
        /// selected locale's string table.
        /// </summary>
        public string GetLocalizedString() => _text;
    }
}
