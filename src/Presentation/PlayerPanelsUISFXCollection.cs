/*
 * Serializable holder for the player panels' Wwise tab-button sound event.
 */
using System;
using AK.Wwise;

namespace ElleLia.VF.UI.Presentation
{
    [Serializable]
    public class PlayerPanelsUISFXCollection
    {
        public Event TabButtonSFX;
    }
}
