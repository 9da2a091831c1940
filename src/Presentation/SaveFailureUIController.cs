/*
 * Shows a save-failure panel after a gameplay save fails and offers to continue or to go to the
 * main menu. The failure handler hides every active panel and sets a flag, and OnUpdate then waits
 * until no panel is active before showing this one. While the panel is shown, scene input is off,
 * the cursor is available and time mode is Move. Hiding it turns input back on, hides the cursor
 * and sets Normal time. Unlike the save and load panels, it stays subscribed to the failure event
 * from construction until disposal.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Save.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.UI.Presentation
{
    public class SaveFailureUIController : PanelController
    {
        private ISaveProjectManager _saveProjectManager;
        private ITimeProjectManager _timeProjectManager;
        private IInputSceneManager _inputSceneManager;
        private IUiSceneManager _uiSceneManager;

        private SaveFailureUISFXCollection _sfxCollection;
        private Camera _currentCamera;

        public SaveFailureUIController( ref PanelControllerBaseData p_baseData, SaveFailureUISFXCollection p_sfxCollection ) : base( ref p_baseData )
        {
            _sfxCollection = p_sfxCollection;
            _currentCamera = Camera.main;

            _saveProjectManager = SceneContainer.Project.GetElement<ISaveProjectManager>();
            _timeProjectManager = SceneContainer.Project.GetElement<ITimeProjectManager>();
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>();
            _uiSceneManager = SceneContainer.GetElement<IUiSceneManager>();

            _saveProjectManager.OnFailedGameplaySave += GameplaySaveFailedHandler;

            Button resumeButton = PanelReferences.PanelElements[ 1 ].GetReference<Button>( "Continue_Button" );
            Button mainMenuButton = PanelReferences.PanelElements[ 1 ].GetReference<Button>( "Main_Menu_Button" );

            resumeButton.onClick.AddListener( ContinueButtonHandler );
            mainMenuButton.onClick.AddListener( MainMenuButtonHandler );
        }

        public override void OnDispose()
        {
            base.OnDispose();
            _saveProjectManager.OnFailedGameplaySave -= GameplaySaveFailedHandler;
        }

        public override void ActivationLogic()
        {
            base.ActivationLogic();
            
            // Each of these settings is reversed in PreDeactivationLogic, so the two methods must
            // change together.
            _inputSceneManager.DisableInput();
            PanelController.SetCursorAvailability( true );
            _timeProjectManager.SetTimeMode( TimeMode.Move );
        }

        public override void PreDeactivationLogic()
        {
            base.PreDeactivationLogic();
            
            _inputSceneManager.EnableInput();
            PanelController.SetCursorAvailability( false );
            _timeProjectManager.SetTimeMode( TimeMode.Normal );
        }

        /// <summary>
        /// Set by the failure handler and cleared once the panel is shown, so showing waits until
        /// the other panels have finished hiding.
        /// </summary>
        private bool _waitToShow = false;
        public override void OnUpdate()
        {
            base.OnUpdate();
            // Checked on every update, so the panel appears on the first update in which the list
            // of active panels is empty.
            if ( _waitToShow && _uiSceneManager.GetActivePanels().Count == 0 )
            {
                ShowHidePanel( true );
                _waitToShow = false;
            }
        }

        private void GameplaySaveFailedHandler()
        {
            foreach ( PanelController panel in _uiSceneManager.GetActivePanels() )
                panel.ShowHidePanel( false, true );

            _waitToShow = true;
        }

        private void ContinueButtonHandler()
        {
            _sfxCollection.ContinueButtonSFX?.Post( _currentCamera.gameObject );
            ShowHidePanel( false );
        }

        private void MainMenuButtonHandler()
        {
            _sfxCollection.MainMenuButtonSFX?.Post( _currentCamera.gameObject );
            GameplayMenuSceneLoader.LoadMainMenu( SceneContainer );
        }
    }
}
