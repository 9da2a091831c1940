/*
 * Base for menu panels whose buttons either run an action or toggle one of several subpanels,
 * which slide in from the left over a fading background shade. Subclasses register buttons by name
 * through the Get and Bind methods, filling a name-to-button map that the enable and disable
 * helpers walk. Subpanel bindings also fill a subpanel-to-button map, whose keys are the subpanels
 * this class can open. At most one subpanel is tracked as open at a time. Opening another one
 * first slides the open one out, and the new one slides in only after that.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Time.Logic;
using ElleLia.Core.UI.Logic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.UI.Presentation
{
    public abstract class MenuUIPanelController : PanelController
    {
        protected ITimeProjectManager TimeManager;
        protected IScenesProjectManager ScenesManager;

        /// <summary>
        /// Its keys are the only subpanels that CloseAllSubpanel hides, and a CanvasGroup under
        /// each mapped button marks whether that subpanel is open.
        /// </summary>
        private Dictionary<PanelController, Button> _panelToButtonMap;
        private Dictionary<string, Button> _buttons;

        protected MenuUISFXCollection _sfxCollection;
        protected Camera _currentCamera;

        private PanelController _currentPanel;

        private RectTransform _subpanelsTransform;
        private Image _backgroundShade;

        protected MenuUIPanelController( ref PanelControllerBaseData p_baseData, MenuUISFXCollection p_sfxCollection ) : base( ref p_baseData )
        {
            ScenesManager = SceneContainer.Project.GetElement<IScenesProjectManager>();
            TimeManager = SceneContainer.Project.GetElement<ITimeProjectManager>();
            _panelToButtonMap = new Dictionary<PanelController, Button>();
            _buttons = new Dictionary<string, Button>();
            _sfxCollection = p_sfxCollection;
            _currentCamera = Camera.main;
        }

        public override void OnStart()
        {
            base.OnStart();

            _subpanelsTransform = PanelReferences.PanelElements[ 2 ].Transform;
            // Puts the container at its hidden position, 1.2 container widths left of zero; for a
            // container 400 units wide that is x = -480, the same target HideSubpanel slides to.
            _subpanelsTransform.anchoredPosition = new Vector2( -_subpanelsTransform.sizeDelta.x * 1.2f, _subpanelsTransform.anchoredPosition.y );
            _backgroundShade = PanelReferences.PanelElements[ 1 ].GetReference<Image>( "Background_Shade" );
            CloseAllSubpanel();
        }

        /// <summary>
        /// Registers the button for the enable and disable helpers without adding a listener, and
        /// returns it so the caller can attach its own.
        /// </summary>
        protected Button GetButton( string p_buttonName, int p_elementID = 1 )
        {
            Button button = PanelReferences.PanelElements[ p_elementID ].GetReference<Button>( p_buttonName );
            _buttons[ p_buttonName ] = button;
            return button;
        }

        protected void BindSubpanelToButton( string p_subpanelName, string p_buttonName, int p_elementID = 1 )
        {
            Button button = PanelReferences.PanelElements[ p_elementID ].GetReference<Button>( p_buttonName );
            PanelController subpanel = SubPanels[ p_subpanelName ];
            button.onClick.AddListener( () => ToggleSubpanel( subpanel ) );
            _buttons[ p_buttonName ] = button;
            _panelToButtonMap[ subpanel ] = button;
        }

        protected void BindActionToButton( System.Action p_action, string p_buttonName, int p_elementID = 1 )
        {
            Button button = PanelReferences.PanelElements[ p_elementID ].GetReference<Button>( p_buttonName );
            button.onClick.AddListener( () => p_action() );
            _buttons[ p_buttonName ] = button;
        }

        protected void BindEmptyButton( string p_buttonName, int p_elementID = 1 )
        {
            Button button = PanelReferences.PanelElements[ p_elementID ].GetReference<Button>( p_buttonName );
            _buttons[ p_buttonName ] = button;
        }

        /// <summary>
        /// Also tints the button's first TextMeshProUGUI child white, so each registered button
        /// needs such a child; DisableButton tints it gray instead.
        /// </summary>
        protected virtual void EnableButton( string p_buttonName )
        {
            _buttons[ p_buttonName ].interactable = true;
            _buttons[ p_buttonName ].GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
        }

        protected virtual void DisableButton( string p_buttonName )
        {
            _buttons[ p_buttonName ].interactable = false;
            _buttons[ p_buttonName ].GetComponentInChildren<TextMeshProUGUI>().color = Color.gray;
        }

        protected void EnableAllButtons()
        {
            foreach ( var buttonEntry in _buttons )
                EnableButton( buttonEntry.Key );
        }

        protected void DisableAllButtons()
        {
            foreach ( var buttonEntry in _buttons )
                DisableButton( buttonEntry.Key );
        }

        private void ToggleSubpanel( PanelController p_subpanel )
        {
            _sfxCollection.SelectButtonSFX?.Post( _currentCamera.gameObject );

            // There are three cases: clicking the open subpanel's button closes it; with another
            // subpanel open, that one slides out and the new one slides in once the slide ends;
            // with none open, the new one slides in at once.
            if ( _currentPanel == p_subpanel )
                CloseSubpanel( p_subpanel );
            else
            {
                if ( _currentPanel != null )
                    HideSubpanel( _currentPanel ).OnComplete( () =>
                    {
                        // _currentPanel still refers to the old subpanel at this point; it is
                        // switched to the new one only after the old one has been deactivated.
                        _currentPanel.ShowHidePanel( false, false );

                        _currentPanel = p_subpanel;
                        ShowSubpanel( p_subpanel );
                    } );
                else
                {
                    _currentPanel = p_subpanel;
                    ShowSubpanel( p_subpanel );
                }
            }
        }

        private Tweener CloseSubpanel( PanelController p_subpanel )
        {
            if ( p_subpanel == _currentPanel )
                _currentPanel = null;

            return HideSubpanel( p_subpanel );
        }

        protected void CloseAllSubpanel()
        {
            _currentPanel = null;

            foreach ( PanelController panel in _panelToButtonMap.Keys )
                CloseSubpanel( panel ).OnComplete( () => panel.ShowHidePanel( false, true ) );
        }

        protected virtual Tweener HideSubpanel( PanelController p_subpanel )
        {
            CanvasGroup canvasGroup = _panelToButtonMap[ p_subpanel ].GetComponentInChildren<CanvasGroup>();
            if ( canvasGroup != null )
                canvasGroup.alpha = 0;

            _subpanelsTransform.DOKill( true );
            _backgroundShade.DOFade( 0f, 0.5f );
            // Slides the shared container back to the hidden x, 1.2 widths to the left, over 0.5
            // seconds; SetUpdate(true) runs the tween on unscaled time, so it still plays when
            // game time is slowed or stopped.
            return _subpanelsTransform.DOAnchorPosX( -_subpanelsTransform.sizeDelta.x * 1.2f, 0.5f ).SetEase( Ease.InQuad ).SetUpdate( true ).OnComplete( () =>
            {
                p_subpanel.ShowHidePanel( false, false );
            } ).Play();
        }

        protected virtual Tweener ShowSubpanel( PanelController p_subpanel )
        {
            CanvasGroup canvasGroup = _panelToButtonMap[ p_subpanel ].GetComponentInChildren<CanvasGroup>();
            if ( canvasGroup != null )
                canvasGroup.alpha = 1;

            // Completes a running slide first, so an interrupted hide still deactivates its panel,
            // before the panel shown here is activated.
            _subpanelsTransform.DOKill( true );
            p_subpanel.ShowHidePanel( true, true );
            _backgroundShade.DOFade( 0.45f, 0.5f );
            return _subpanelsTransform.DOAnchorPosX( 0, 0.5f ).SetEase( Ease.OutQuad ).SetUpdate( true ).Play();
        }
    }
}
