using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// Scheme that instantiates a save slots UI controller when required.
    /// </summary>
    [CreateAssetMenu(menuName = "UI/Menu/Save Game UI Controller Scheme")]
    public class SaveGameUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private SaveGameUISFXCollection _sfxCollection;
        
        /// <summary>
        /// Creates a new save game controller with this asset's sound collection.
        /// </summary>
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new SaveGameUIController(ref p_baseData, _sfxCollection);
        }
    }
}
