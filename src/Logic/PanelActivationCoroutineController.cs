/*
 * Waits, through a shared coroutine manager, until the UI scene manager reports the HUD as the
 * only active panel, and then raises OnReadyToBeActivated. Each call to
 * WaitUntilReadyToBeActivated starts its own wait, so the event fires once per call.
 */
using System;
using System.Collections;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.UI.Presentation;
using UnityEngine;

namespace ElleLia.VF.UI.Logic
{
    public class PanelActivationCoroutineController : MonoBehaviour
    {
        public Action OnReadyToBeActivated = () => { };
        private ICoroutinesSceneManager _coroutineSceneManager;

        public void WaitUntilReadyToBeActivated(IUiSceneManager p_uiSceneManager, ICoroutinesSceneManager p_coroutineSceneManager)
        {
            // The first coroutine manager passed in is kept, and later arguments are ignored.
            if (_coroutineSceneManager == null)
                _coroutineSceneManager = p_coroutineSceneManager;
            _coroutineSceneManager.StartCoroutine(WaitForHUDOnly(p_uiSceneManager),this);
        }

        private IEnumerator WaitForHUDOnly(IUiSceneManager p_uiSceneManager)
        {
            yield return new WaitUntil(()=> CanBeToggled(p_uiSceneManager));
            OnReadyToBeActivated?.Invoke();
        }
        
        private bool CanBeToggled(IUiSceneManager p_uiSceneManager)
        {
            var panels = p_uiSceneManager.GetActivePanels();
            return panels.Count == 1 && panels[0] is HUDPanelController;
        }
    }
}
