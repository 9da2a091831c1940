/*
 * Inspector settings for credits scrolling: delay range 0–5, speed range 0.01–100.
 */
using System;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    [Serializable]
    public struct CreditsPanelData
    {
        [Range(0f, 5f)]
        public float ScrollDelay;
        [Range(0.01f, 100f)]
        public float ScrollSpeed;
    }
}
