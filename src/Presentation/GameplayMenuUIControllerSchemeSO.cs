/*
 * Scheme asset that builds a GameplayMenuUIController from the shared base data, plus the menu
 * config and SFX collection set in the Inspector, so the UI system can create the gameplay menu.
 */
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.UI.Data;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Gameplay Menu Controller Scheme")]
    public class GameplayMenuUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private GameplayMenuUIConfigSO _config = null;
        [SerializeField] private MenuUISFXCollection _sfxCollection;
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new GameplayMenuUIController(ref p_baseData,_config,_sfxCollection);
        }
    }
}
