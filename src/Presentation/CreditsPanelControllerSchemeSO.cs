/*
 * Scheme asset that builds a CreditsPanelController from the shared base data and the credits data
 * set in the Inspector, so the UI system can create the credits panel from this asset.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    [CreateAssetMenu(fileName = "Credits_Panel_Controller_Scheme_SO", menuName = "UI/Menu/Credits Panel Controllers Scheme")]
    public class CreditsPanelControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private CreditsPanelData _data;

        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new CreditsPanelController(ref p_baseData,_data);
        }
    }
}
