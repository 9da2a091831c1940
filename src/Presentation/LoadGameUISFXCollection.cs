/*
 * Serializable holder for the load-game panel's Wwise select-button event.
 */
using System;
using AK.Wwise;

namespace ElleLia.VF.UI.Presentation
{
    [Serializable]
    public class LoadGameUISFXCollection
    {
        public Event SelectButtonSFX;
    }
}
