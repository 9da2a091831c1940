/*
 * Runs the in-game pause menu. Opening it pauses time, frees the cursor, hides the HUD and
 * requests depth of field; closing it restores real time, removes the blur, hides the cursor and
 * shows the HUD again. The ToggleGameplayMenu input flips the menu only when neither the menu nor
 * the HUD has a tween running. OnStart finds the HUD by its configured name and wires buttons and
 * subpanels by name, so those keys must exist in SubPanels. The save subpanel disables every
 * button while saving and enables them again when saving finishes.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.UI.Data;
using ElleLia.VF.Visualization.Data;
using ElleLia.VF.Visualization.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// <br>Basic menu of the game, with all additional sub-menus.</br>
    /// </summary>
    public partial class GameplayMenuUIController : MenuUIPanelController
    {
        private IScenesProjectManager _scenesManager;
        private ITimeProjectManager _timeManager;
        private IInputSceneManager _inputSceneManager;
        private IPostProcessingSceneManager _postProcessingManager;
        private GameplayMenuUIConfigSO _config;
        /// <summary>
        /// Resolved in OnStart rather than the constructor, so ActivationLogic and
        /// DeactivationLogic depend on OnStart having run first.
        /// </summary>
        private HUDPanelController _hud;

        #region Constructor

        /// <param name="p_config"> Config for ui menu. </param>
        /// <param name="p_sfxCollection"> Audio cues for ui menu. </param>
        public GameplayMenuUIController(ref PanelControllerBaseData p_baseData, GameplayMenuUIConfigSO p_config,
            MenuUISFXCollection p_sfxCollection) : base(ref p_baseData, p_sfxCollection)
        {
            _scenesManager = SceneContainer.Project.GetElement<IScenesProjectManager>(true);
            _timeManager = SceneContainer.Project.GetElement<ITimeProjectManager>(true);
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>(true);
            
            // The input manager calls this delegate to ask whether the menu is open.
            _inputSceneManager.EnableUiInput += () => IsActive;
            
            _config = p_config;
        }

        #endregion

        #region PanelController

        public override void OnStart()
        {
            base.OnStart();

            PanelReferences.PanelElements[1].GetReference<TextMeshProUGUI>("Version_Text")
                .SetText(Application.version ?? string.Empty, true);
            var l_uiSceneManager = SceneContainer.GetElement<IUiSceneManager>(true);
            _postProcessingManager = SceneContainer.GetElement<IPostProcessingSceneManager>(true);
            _hud = l_uiSceneManager.GetPanel<HUDPanelController>(_config.HudPanelName);
            
            // The cast throws if the named subpanel has another type, and the indexer throws if
            // the key is missing.
            var l_loadGameUIController = (LoadGameUIController) SubPanels["Load_Game_Panel (SubPanel)"];
            l_loadGameUIController.OnStartGameRequest += LoadGame;

            var l_saveGameSubpanel = (SaveGameUIController) SubPanels["Save_Game_Panel (SubPanel)"];
            // No menu button can be used between OnStartSaving and OnFinishSaving.
            l_saveGameSubpanel.OnStartSaving += DisableAllButtons;
            l_saveGameSubpanel.OnFinishSaving += EnableAllButtons;
            
            BindActionToButton(Continue, "Continue_Button");
            BindSubpanelToButton("Save_Game_Panel (SubPanel)", "Save_Button");
            BindSubpanelToButton("Load_Game_Panel (SubPanel)", "Load_Button");
            BindSubpanelToButton("Options_Panel (SubPanel)", "Options_Button");
            BindActionToButton(LoadMainMenu, "Menu_Button");
            // These two buttons are bound with no action.
            BindEmptyButton("Unstock_Button");
            BindEmptyButton("Survey_Button");

            _inputSceneManager.TogglePanelsInputLayout.ToggleGameplayMenu.OnPerformed += ToggleMenuInputHandler;
            // Forces the game-info layout on element 3 to rebuild now, so its size is correct
            // before it is first shown.
            LayoutRebuilder.ForceRebuildLayoutImmediate(PanelReferences.PanelElements[3].Transform);
        }

        public override void OnDispose()
        {
            // Removed before base disposal, matching the subscription made in OnStart.
            _inputSceneManager.TogglePanelsInputLayout.ToggleGameplayMenu.OnPerformed -= ToggleMenuInputHandler;
            base.OnDispose();
        }

        public override void ActivationLogic()
        {
            base.ActivationLogic();
            // Hides the HUD over 0.25 s; DeactivationLogic shows it again with the same duration.
            _hud.ShowHidePanel(false, 0.25f);
            SetDepthOfField();
        }

        public override void PreActivationLogic()
        {
            // Time is paused before the activation step runs.
            _timeManager.SetTimeMode(TimeMode.Paused);
            SetCursorAvailability(true);
        }

        public override void PreDeactivationLogic()
        {
            base.PreDeactivationLogic();
            // Subpanels close before deactivation, so none stays open while the menu is hidden.
            CloseAllSubpanel();
            SetCursorAvailability(false);
        }

        public override void DeactivationLogic()
        {
            // Returns to real time. The cursor is hidden here as well as in PreDeactivationLogic.
            _timeManager.SetTimeMode(TimeMode.RealTime);
            RemoveDepthOfField();
            SetCursorAvailability(false);
            _hud.ShowHidePanel(true, 0.25f);
        }

        #endregion

        private void ToggleMenuInputHandler()
        {
            // A toggle pressed while either tween is running is ignored. For example, two presses
            // within 0.25 s leave only the first press acting.
            if (_hud.CurrentTween == null && CurrentTween == null)
                ShowHidePanel(!IsActive, 0.25f);
        }

        #region Buttons Actions

        private void Continue()
        {
            _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
            // A zero duration closes the menu at once; deactivation then restores real time.
            ShowHidePanel(false, 0f);
        }

        private void LoadMainMenu()
        {
            _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
            // The select sound is posted before the scene load starts.
            GameplayMenuSceneLoader.LoadMainMenu(SceneContainer);
        }

        private void LoadGame()
        {
            _sfxCollection.SelectButtonSFX?.Post(_currentCamera.gameObject);
            // Buttons stay disabled during loading, so a second request cannot start.
            DisableAllButtons();
            GameplayMenuSceneLoader.LoadGame(SceneContainer);
        }

        #endregion

        /// <summary>
        /// Fills the objective, location and difficulty texts on the game-info element.
        /// </summary>
        private void SetupGameInfo(string p_objective, string p_location, string p_difficulty)
        {
            PanelReferences.PanelElements[3].GetReference<TextMeshProUGUI>("Objective_Text")
                .SetText(p_objective, true);
            PanelReferences.PanelElements[3].GetReference<TextMeshProUGUI>("Location_Text")
                .SetText(p_location, true);
            PanelReferences.PanelElements[3].GetReference<TextMeshProUGUI>("Difficulty_Text")
                .SetText(p_difficulty, true);
        }

        private void SetDepthOfField()
        {
            // The request is passed to SetOrEnqueueDepthOfField with the scenes manager as its
            // publisher, and RemoveDepthOfField passes that same publisher to withdraw it.
            var l_depthOfFieldParams = new DepthOfFieldParams
            {
                Override      = false,
                Ease          = _config.Ease,
                Duration      = _config.Duration,
                FocusDistance = _config.FocusDistance,
                Publisher     = _scenesManager
            };

            _postProcessingManager.SetOrEnqueueDepthOfField(l_depthOfFieldParams);
        }

        private void RemoveDepthOfField()
        {
            _postProcessingManager.ResetOrDequeueDepthOfField(_scenesManager);
        }
    }
}
