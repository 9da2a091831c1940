/*
 * Serializable holder for the save-failure panel's continue and main-menu Wwise events.
 */
using System;
using AK.Wwise;

namespace ElleLia.VF.UI.Presentation
{
    [Serializable]
    public class SaveFailureUISFXCollection
    {
        public Event ContinueButtonSFX;
        public Event MainMenuButtonSFX;
    }
}
