using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// Scheme that instantiates a save failure UI controller when required.
    /// </summary>
    [CreateAssetMenu(menuName = "UI/Gameplay/Save/Save Failure UI Controller Scheme")]
    public class SaveFailureUIControllerScheme : PanelControllerSchemeSO
    {
        [SerializeField] private SaveFailureUISFXCollection _sfxCollection;
        
        /// <summary>
        /// Creates a new save failure controller with the sounds configured on this asset.
        /// </summary>
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new SaveFailureUIController(ref p_baseData, _sfxCollection);
        }
    }
}
