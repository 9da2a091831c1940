/*
 * Raises tooltip hover events when its publish methods are called: over passes true, exit passes
 * false.
 */
using System;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// Simple event publisher for tooltips hovering an element.
    /// </summary>
    public class TooltipEventPublisher : MonoBehaviour
    {
        /// <summary>
        /// Starts with an empty handler, so the event is never null.
        /// </summary>
        public event Action<bool> OnMouseOver = delegate(bool x){};
        
        public event Action<bool> OnMouseExit = delegate(bool x){};
        
        public void PublishOnMouseOver()
        {
            OnMouseOver?.Invoke(true);
        }

        public void PublishOnMouseExit()
        {
            OnMouseExit?.Invoke(false);
        }
    }
}
