/*
 * Turns pointer enter and exit on this object into a single OnHover event. It passes true on enter
 * and false on exit, and nothing is raised without subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElleLia.VF.UI.Presentation
{
    public class MenuButtonEventsHandler: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public event Action<bool> OnHover;

        public void OnPointerEnter(PointerEventData p_eventData)
        {
            OnHover?.Invoke(true);
        }
        
        public void OnPointerExit(PointerEventData p_eventData)
        {
            OnHover?.Invoke(false);
        }
    }
}
