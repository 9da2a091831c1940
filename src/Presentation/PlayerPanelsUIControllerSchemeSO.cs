using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// Scheme that instantiates a player panels UI controller when required.
    /// </summary>
    public class PlayerPanelsUIControllerSchemeSO : PanelControllerSchemeSO
    {
        /// <summary>
        /// No CreateAssetMenu attribute here, unlike the other schemes.
        /// </summary>
        [SerializeField] private PlayerPanelsUISFXCollection _sfxCollection;
        
        /// <summary>
        /// Creates a new player panels controller with the tab button sound.
        /// </summary>
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new PlayerPanelsUIController(ref p_baseData, _sfxCollection);
        }
    }
}
