/*
 * Serializable holder for the save panel's select and input-slot Wwise events.
 */
using System;
using AK.Wwise;

namespace ElleLia.VF.UI.Presentation
{
    [Serializable]
    public class SaveGameUISFXCollection
    {
        public Event SelectButtonSFX;
        public Event InputSlotButtonSFX;
    }
}
