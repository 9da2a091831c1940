/*
 * Scheme asset that creates a HUDPanelController from the shared base data alone. Unlike the other
 * scheme assets here, it has no serialized fields and passes nothing else.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Tutorial.Entrance.Logic;
using ElleLia.VF.UI.Data;
using ElleLia.VF.UI.Logic;
using ElleLia.VF.UI.Presentation;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

namespace ElleLia.VF.UI.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/HUD Controller Scheme")]
    public class HUDPanelControllerSchemeSO:PanelControllerSchemeSO
    {
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new HUDPanelController(ref p_baseData);
        }
    }
}
