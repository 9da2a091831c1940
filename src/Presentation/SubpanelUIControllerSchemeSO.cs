/*
 * Editor-created scheme that builds a subpanel controller from the base data alone, with no
 * sound-effect collection.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Subpanel Controller Default Scheme SO")]
    public class SubpanelUIControllerSchemeSO : PanelControllerSchemeSO
    {
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new SubpanelUIController(ref p_baseData);
        }
    }
}
