using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// Scheme that instantiates a main menu UI controller when required.
    /// </summary>
    [CreateAssetMenu(menuName = "UI/Menu/Main Menu Controller Scheme")]
    public class MainMenuUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private MenuUISFXCollection _sfxCollection;
        
        /// <summary>
        /// Each request builds a new controller that shares this asset's serialized sound
        /// collection.
        /// </summary>
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new MainMenuUIPanelController(ref p_baseData, _sfxCollection);
        }
    }
}
