/*
 * A sub-panel controller that turns a click on its start button into OnStartNewGameRequest, with a
 * scheme asset that builds it from the base data.
 */
using System;
using ElleLia.Core.UI.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// Sub-panel shown before a new game starts; its start button asks the menu for the new game.
    /// </summary>
    public class CompendiumToggleUIController : PanelController, IMenuStartGameRequester
    {
        public event Action OnStartNewGameRequest;

        public CompendiumToggleUIController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
            // Takes the second entry of PanelElements, so the panel needs at least two. The lambda
            // reads the event at click time, so listeners added after construction are reached,
            // and with none the click has no effect.
            PanelReferences.PanelElements[1].GetReference<Button>("Start_Game_Button").onClick
                           .AddListener(() => OnStartNewGameRequest?.Invoke());
        }
    }

    [CreateAssetMenu(menuName = "UI/Menu/Compendium Toggle Controller Scheme")]
    public class CompendiumToggleUIControllerSchemeSO : PanelControllerSchemeSO
    {
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new CompendiumToggleUIController(ref p_baseData);
        }
    }
}
