using System;

namespace ElleLia.Core.UI.Data
{
    /// <summary>
    /// Fade times of a panel, in seconds.
    /// </summary>
    [Serializable]
    public class AdditionalPanelData
    {
        public float FadeInTime = 0.25f;
        public float FadeOutTime = 0.25f;
    }
}
