/*
 * Drives the main menu. OnStart wires buttons, subpanels and hover events, and keeps Continue
 * enabled only while the save manager reports a loadable latest slot. Continue, Load and a new
 * game from the compendium toggle all end in StartGame. StartGame fades a full-screen fader to
 * opaque, then disposes the scene container, begins save loading and loads the game scene. Credits
 * appear as a subpanel whose exit event is subscribed on each open and removed on each close, and
 * hovering Continue shows the newest save's name, day and settler count.
 */
using System;
using System.Linq;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Time.Data;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Save.Data;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.UI.Data;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace ElleLia.VF.UI.Presentation
{
    public sealed partial class MainMenuUIPanelController : MenuUIPanelController
    {
        private ISaveProjectManager _saveManager;
        private AdditionalPanelData _additionalPanelData;
        /// <summary>
        /// Stays active at alpha 0 while the menu is in use and is faded to 1 only when a game
        /// starts.
        /// </summary>
        private CanvasGroup _fadeCanvasGroup;
        /// <summary>
        /// Element 3 holds the game-info texts that SetupGameInfo fills.
        /// </summary>
        private ElementReference _gameInfoElement;
        private CreditsPanelController _creditsPanel;
        private PanelController _compendiumTogglePanel;
        private Button _continueButton;

        #region Constructor

        public MainMenuUIPanelController(ref PanelControllerBaseData p_baseData, MenuUISFXCollection p_sfxCollection)
            : base(ref p_baseData, p_sfxCollection)
        {
            _saveManager        = SceneContainer.Project.GetElement<ISaveProjectManager>(true);
            // Supplies the fade duration that StartGame uses.
            _additionalPanelData = p_baseData.AdditionalPanelData;
        }

        #endregion

        #region PanelController
        
        public override void OnStart()
        {
            base.OnStart();

            PanelReferences.PanelElements[1].GetReference<TextMeshProUGUI>("Version_Text")
                .SetText(Application.version ?? string.Empty, true);
            // OnHover passes ToggleGameInfo a bool that shows or hides the save summary.
            PanelReferences.PanelElements[1].GetReference<MenuButtonEventsHandler>("Continue_Button_Events")
                .OnHover += ToggleGameInfo;
            _fadeCanvasGroup    = PanelReferences.PanelElements[1].GetReference<CanvasGroup>("Fader");
            _gameInfoElement    = PanelReferences.PanelElements[3];
            // The cast throws if the subpanel has another type.
            _creditsPanel       = (CreditsPanelController) SubPanels["Credits_Panel (SubPanel)"];
            _compendiumTogglePanel = SubPanels["Compendium_Toggle (SubPanel)"];
            
            var l_loadGameUIController = (LoadGameUIController) SubPanels["Load_Game_Panel (SubPanel)"];
            l_loadGameUIController.OnStartGameRequest += StartGame;

            // The compendium toggle must implement IMenuStartGameRequester; a new game starts from
            // its request, not from a direct button action.
            var l_startNewGameRequester = (IMenuStartGameRequester) _compendiumTogglePanel;
            l_startNewGameRequester.OnStartNewGameRequest += StartNewGame;

            _continueButton = GetButton("Continue_Button");
            _continueButton.onClick.AddListener(ContinueGame);

            BindSubpanelToButton("Compendium_Toggle (SubPanel)", "Start_Button");
            BindSubpanelToButton("Load_Game_Panel (SubPanel)", "LoadGame_Button");
            BindSubpanelToButton("Options_Panel (SubPanel)", "Options_Button");
            BindActionToButton(OpenCredits, "Credits_Button");
            BindActionToButton(Exit, "Exit_Button");

            // Sets Continue's initial state, and subscribes to slot updates when no slot can be
            // loaded yet.
            RefreshContinueButton();
            _fadeCanvasGroup.gameObject.SetActive(true);
            _fadeCanvasGroup.alpha = 0;
            
            // The layout is rebuilt before the element is hidden, so the info panel already has
            // its final size when first shown.
            LayoutRebuilder.ForceRebuildLayoutImmediate(PanelReferences.PanelElements[3].Transform);
            ToggleGameInfo(false);
        }

        public override void OnDispose()
        {
            base.OnDispose();
            // Removes any subscription that RefreshContinueButton left in place while no slot was
            // loadable.
            _saveManager.OnSlotsListUpdated -= RefreshContinueButton;
        }

        public override void PreActivationLogic()
        {
            // Time runs in real time while the main menu is shown.
            TimeManager.SetTimeMode(TimeMode.RealTime);
            SetCursorAvailability(true);
        }

        #endregion

        private void RefreshContinueButton()
        {
            // Removing the handler before adding it keeps at most one subscription. Repeated
            // refreshes with no loadable slot still leave one handler, and once a slot is loadable
            // the handler removes itself and enables the button.
            if (_saveManager.CanLoadLatestSlot)
            {
                _saveManager.OnSlotsListUpdated -= RefreshContinueButton;
                EnableButton("Continue_Button");
            }
            else
            {
                _saveManager.OnSlotsListUpdated -= RefreshContinueButton;
                _saveManager.OnSlotsListUpdated += RefreshContinueButton;
                DisableButton("Continue_Button");
            }
        }

        #region Button Actions

        public event Action OnSaveOptions;

        private void ContinueGame()
        {
            // Checks again at click time, and the game only starts if selecting the newest slot
            // succeeds; StartGame posts the select sound, so it is posted here only otherwise.
            if (_saveManager.CanLoadLatestSlot && _saveManager.SelectNewestSlotToLoadGame())
                StartGame();
            else
                _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
        }

        private void StartNewGame()
        {
            // Clears GameIsLoaded before the shared start path, which marks this start as a new
            // game rather than a load.
            _saveManager.GameIsLoaded = false;
            StartGame();
        }

        private void StartGame()
        {
            _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
            SetCursorAvailability(false);
            // The compendium toggle is hidden without animation before the fade begins.
            _compendiumTogglePanel.ShowHidePanel(false, false);
            // Stops any running fade tween without completing it, so only the new fade drives the
            // alpha; the new fade starts from the current alpha.
            _fadeCanvasGroup.DOKill(false);
            _fadeCanvasGroup.DOFade(1, _additionalPanelData.FadeInTime)
                .Play()
                .OnComplete(() =>
                {
                    // The scene container is disposed before loading begins and the loading scene
                    // loads, all after the screen is fully faded.
                    SceneContainer.Dispose();
                    _saveManager.BeginLoading();
                    // The game scene is loaded by the integer value of LoadScenesType.GAME.
                    ScenesManager.LoadSceneAsync((int)LoadScenesType.GAME);
                });
        }

        private void OpenCredits()
        {
            _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
            // Subscribed on each open and removed in CloseCredits, so handlers do not pile up as
            // long as each open ends in a close.
            _creditsPanel.OnExitCredits += CloseCredits;
            // Other subpanels close first, so only the credits are visible.
            CloseAllSubpanel();
            _creditsPanel.ShowHidePanel(true, false);
        }

        private void CloseCredits()
        {
            _creditsPanel.OnExitCredits -= CloseCredits;
            _creditsPanel.ShowHidePanel(false, false);
        }

        private void Exit()
        {
            _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
            // Listeners get the chance to save options before the application quits.
            OnSaveOptions?.Invoke();
            Application.Quit();
        }

        #endregion

        /// <summary>
        /// Writes the three summary strings into the game-info element.
        /// </summary>
        private void SetupGameInfo(string p_saveName, string p_day, string p_population)
        {
            PanelReferences.PanelElements[3].GetReference<TextMeshProUGUI>("Save_Name_Text")
                .SetText(p_saveName, true);
            PanelReferences.PanelElements[3].GetReference<TextMeshProUGUI>("Day_Text")
                .SetText(p_day, true);
            PanelReferences.PanelElements[3].GetReference<TextMeshProUGUI>("Population_Text")
                .SetText(p_population, true);
        }

        private void ToggleGameInfo(bool p_hovered)
        {
            // The info appears only when the button is hovered, Continue is enabled and no
            // subpanel is open. With no subpanels at all, All returns true, so the last check
            // passes.
            if (p_hovered && _continueButton.interactable &&
                SubPanels.Values.All(p_x => !p_x.IsActive))
            {
                // The newest slot's day and settler count are shown as plain number text.
                SaveSlot l_save = _saveManager.GetNewestSlot();
                SetupGameInfo(l_save.SaveName, l_save.Day.ToString(), l_save.SettlersCount.ToString());
                _gameInfoElement.Transform.gameObject.SetActive(true);
            }
            else
                _gameInfoElement.Transform.gameObject.SetActive(false);
        }
    }
}
