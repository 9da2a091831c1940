/*
 * Serializable pair of localized strings for one loading tip.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.UI.Data
{
    [Serializable]
    internal struct TipData
    {
        [SerializeField] private LocalizedString _tip;
        [SerializeField] private LocalizedString _content;
        /// <summary>
        /// Title exposes the _tip field.
        /// </summary>
        public LocalizedString Title => _tip;
        public LocalizedString Content => _content;
    }
}
