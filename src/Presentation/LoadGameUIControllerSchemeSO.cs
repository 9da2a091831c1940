/*
 * Editor-created scheme that builds a load-game panel controller. It passes the controller base
 * data by reference, along with this asset's sound-effect collection.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    [CreateAssetMenu(menuName = "UI/Menu/Load Game UI Controller Scheme")]
    public class LoadGameUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private LoadGameUISFXCollection _sfxCollection;
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new LoadGameUIController(ref p_baseData, _sfxCollection);
        }
    }
}
