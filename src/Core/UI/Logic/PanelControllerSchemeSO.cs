using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    /// <summary>
    /// Asset that builds the controller of a panel.
    /// </summary>
    public abstract class PanelControllerSchemeSO : ScriptableObject
    {
        public abstract PanelController CreatePanelController(ref PanelControllerBaseData p_baseData);
    }

    /// <summary>
    /// What every panel controller is built from.
    /// </summary>
    public struct PanelControllerBaseData
    {
        public ISceneContainer SceneContainer;
        public PanelReferences PanelReferences;
        public AdditionalPanelData AdditionalPanelData;
        public Dictionary<string, PanelController> SubPanels;
        public Dictionary<string, Tooltip> Tooltips;
    }
}
