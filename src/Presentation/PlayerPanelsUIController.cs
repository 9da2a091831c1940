/*
 * Drives a menu panel that pauses time and holds a row of tabbed subpanels. A tab can be picked
 * with its own section button or with back/next buttons that skip tabs whose button is hidden or
 * not interactable. The constructor hooks the toggle input and the UI-input gate, and OnStart
 * builds the tab array. Each activation resets to tab 0, pauses time and shows the cursor.
 * Subscribers to OnCanBeClosed can veto closing. A button-driven switch is chained: the current
 * tab hides, and its OnSetActive(false) callback then shows the requested tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.Helpers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.UI.Presentation
{
    public partial class PlayerPanelsUIController : PanelController
    {
        private ITimeProjectManager _timeManager;
        private IInputSceneManager _inputSceneManager;
        private IUiSceneManager _uiSceneManager;
        private PlayerPanelsUISFXCollection _sfxCollection;
        private Camera _currentCamera;
        private Tooltip _unavailableInDemoTooltip;
        private Button _previousSectionButton, _nextSectionButton;
        /// <summary>
        /// _nextSubpanelIndex holds the requested tab between the hide call in SwitchSubpanel(byte)
        /// and the SetNextPanel callback that shows it.
        /// </summary>
        private byte _currentSubpanelIndex, _nextSubpanelIndex;
        public SubpanelUIController[] PlayerSubpanels { get; private set; }

        public event BoolDelegate OnCanBeClosed;

        public PlayerPanelsUIController(
            ref PanelControllerBaseData p_baseData,
            PlayerPanelsUISFXCollection p_sfxCollection) : base(ref p_baseData)
        {
            _timeManager = SceneContainer.Project.GetElement<ITimeProjectManager>(true);
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>(true);
            // Adds a predicate so UI input counts as enabled whenever this panel is active.
            _inputSceneManager.EnableUiInput += () => IsActive;

            _sfxCollection = p_sfxCollection;
            _currentCamera = Camera.main;

            _inputSceneManager.TogglePanelsInputLayout.TogglePlayerPanel.OnPerformed += TogglePanel;
            _currentSubpanelIndex = 0;

            _unavailableInDemoTooltip = Tooltips["Unavailable_In_Demo (Tooltip)"];
        }

        public override void OnStart()
        {
            // Only the first Count - 1 subpanels become tabs. With 5 subpanels, entries 0-3 are
            // tabs and the fifth is left out. Byte indices limit this to 255 tabs.
            PlayerSubpanels = new SubpanelUIController[SubPanels.Count - 1];
            _uiSceneManager = SceneContainer.GetElement<IUiSceneManager>(true);
            _previousSectionButton = PanelReferences.PanelElements[1].GetReference<Button>("Back Button");
            _nextSectionButton = PanelReferences.PanelElements[1].GetReference<Button>("Next Button");

            for (byte x = 0; x < SubPanels.Count - 1; x++)
            {
                PlayerSubpanels[x] = SubPanels.ElementAt(x).Value as SubpanelUIController;
                // The copy is needed because a for-loop variable is shared across iterations.
                // Without it, every listener would see the value the loop ends on.
                byte index = x;
                PlayerSubpanels[x].SectionButton.onClick.AddListener(() => { SwitchSubpanel(index); });
            }
        }

        public override void PreActivationLogic()
        {
            _currentSubpanelIndex = 0;
            PlayerSubpanels[_currentSubpanelIndex].ShowHidePanel(true, AdditionalPanelData.FadeOutTime, true);

            // These listeners are added on every activation and removed in DeactivationLogic with
            // RemoveAllListeners, so they don't pile up across repeated opens.
            _previousSectionButton.onClick.AddListener(() => { SwitchSubpanel(GetPreviousSectionIndex()); });
            _nextSectionButton.onClick.AddListener(() => { SwitchSubpanel(GetNextSectionIndex()); });

            _timeManager.SetTimeMode(TimeMode.Paused);
            SetCursorAvailability(true);
        }

        public override void PreDeactivationLogic()
        {
            base.PreDeactivationLogic();
            _unavailableInDemoTooltip.HideTooltip();
        }

        public override void DeactivationLogic()
        {
            PlayerSubpanels[_currentSubpanelIndex].ShowHidePanel(false, AdditionalPanelData.FadeInTime, false);
            _currentSubpanelIndex = 0;

            _timeManager.SetTimeMode(TimeMode.Play);
            _previousSectionButton.onClick.RemoveAllListeners();
            _nextSectionButton.onClick.RemoveAllListeners();

            List<PanelController> activePanelControllers = _uiSceneManager.GetActivePanels();

            // The cursor is hidden only when the HUD is the sole panel still active. If another
            // menu stays open, the cursor stays available.
            if (activePanelControllers.Count == 1 && activePanelControllers[0] is HUDPanelController)
            {
                SetCursorAvailability(false);
            }

            _unavailableInDemoTooltip.HideTooltip();
        }

        private void TogglePanel()
        {
            ShowHidePanel(!IsActive);
        }

        public override void ShowHidePanel(bool p_show, bool p_force = false)
        {
            // Only closing can be blocked. If InvokeAllMembers on OnCanBeClosed returns false, the
            // request is dropped. Opening is never checked.
            if (!p_show && !OnCanBeClosed.InvokeAllMembers())
            {
                return;
            }

            base.ShowHidePanel(p_show, p_force);
        }

        /// <summary>
        /// Switches by reference and returns silently when the controller is not one of the tabs.
        /// Unlike the byte overload, it plays no sound and swaps through direct show/hide calls
        /// instead of the OnSetActive chain.
        /// </summary>
        public void SwitchSubpanel(SubpanelUIController p_subpanelController)
        {
            bool foundSubpanel = false;
            byte subpanelIndex = 0;

            for (byte x = 0; x < PlayerSubpanels.Length; x++)
            {
                if (PlayerSubpanels[x] == p_subpanelController)
                {
                    foundSubpanel = true;
                    subpanelIndex = x;
                    break;
                }
            }

            if (!foundSubpanel)
            {
                return;
            }

            PlayerSubpanels[_currentSubpanelIndex].ShowHidePanel(false, true);
            _currentSubpanelIndex = subpanelIndex;
            PlayerSubpanels[_currentSubpanelIndex].ShowHidePanel(true, true);
        }

        private void SwitchSubpanel(byte p_index, bool p_playSFX = true)
        {
            // Picking the tab that is already shown does nothing, including the sound.
            if (p_index == _currentSubpanelIndex)
            {
                return;
            }

            _sfxCollection.TabButtonSFX?.Post(_currentCamera.gameObject);

            _nextSubpanelIndex = p_index;
            // Hiding is not immediate, so SetNextPanel waits on the old tab's OnSetActive. The
            // next tab is shown only after the old one reports it has gone inactive.
            PlayerSubpanels[_currentSubpanelIndex].OnSetActive += SetNextPanel;
            PlayerSubpanels[_currentSubpanelIndex].ShowHidePanel(false);
        }

        private byte GetNextSectionIndex()
        {
            // Scans forward for the next tab whose button is active and interactable. For example,
            // with 4 tabs, current 1, tab 2 disabled and tab 3 available, it returns 3. With none
            // ahead, it wraps to the first available tab, which may be the current one;
            // SwitchSubpanel then ignores it. First throws if no tab is available.
            for (int x = _currentSubpanelIndex; x < PlayerSubpanels.Length - 1; x++)
            {
                if (PlayerSubpanels[x + 1].SectionButton.gameObject.activeSelf &&
                    PlayerSubpanels[x + 1].SectionButton.interactable)
                {
                    return (byte)(x + 1);
                }
            }

            return (byte)Array.IndexOf(PlayerSubpanels,
                PlayerSubpanels.First(x => x.SectionButton.gameObject.activeSelf && x.SectionButton.interactable));
        }

        private byte GetPreviousSectionIndex()
        {
            // This mirrors GetNextSectionIndex. It scans backward, and from tab 0 or with nothing
            // available before, it wraps to the last available tab. Last throws if there is none.
            for (int x = _currentSubpanelIndex; x > 0; x--)
            {
                if (PlayerSubpanels[x - 1].SectionButton.gameObject.activeSelf &&
                    PlayerSubpanels[x - 1].SectionButton.interactable)
                {
                    return (byte)(x - 1);
                }
            }

            return (byte)Array.IndexOf(PlayerSubpanels,
                PlayerSubpanels.Last(x => x.SectionButton.gameObject.activeSelf && x.SectionButton.interactable));
        }

        private void SetNextPanel(bool p_set)
        {
            // The handler unsubscribes before changing the index, so it still detaches from the
            // old tab and runs only once per switch. A true notification just detaches and shows
            // nothing.
            PlayerSubpanels[_currentSubpanelIndex].OnSetActive -= SetNextPanel;

            if (!p_set)
            {
                _currentSubpanelIndex = _nextSubpanelIndex;
                PlayerSubpanels[_currentSubpanelIndex].ShowHidePanel(true);
            }
        }
    }
}
