using System;
using ElleLia.Core.UI.Data;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    /// <summary>
    /// Sits on a panel's root: the scheme that builds its controller, its elements and fade times.
    /// Sub-panels and tooltips are the panel's descendants, found by UiSceneManager.
    /// </summary>
    public class PanelReferences : MonoBehaviour
    {
        [SerializeField] private PanelControllerSchemeSO _scheme;
        [SerializeField] private ElementReference[] _panelElements = Array.Empty<ElementReference>();
        [SerializeField] private AdditionalPanelData _additionalPanelData = new AdditionalPanelData();
        [SerializeField] private bool _showOnStart;

        public PanelControllerSchemeSO Scheme => _scheme;
        public ElementReference[] PanelElements => _panelElements;
        public AdditionalPanelData AdditionalPanelData => _additionalPanelData;
        public bool ShowOnStart => _showOnStart;
        public RectTransform PanelTransform => (RectTransform) transform;
    }
}
