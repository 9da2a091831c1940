/*
 * Serializable holder for the menu's Wwise select-button sound event.
 */
using System;
using AK.Wwise;

namespace ElleLia.VF.UI.Presentation
{
    [Serializable]
    public class MenuUISFXCollection
    {
        public Event SelectButtonSFX;
    }
}
