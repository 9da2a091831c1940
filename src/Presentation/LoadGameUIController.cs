/*
 * Lists save slots for loading and lets the player pick one to load or delete. On each activation
 * it subscribes to the save manager's slot-list change event, clears the selection and rebuilds
 * the slot entries newest first. It unsubscribes on deactivation and on disposal. Clicking an
 * entry records the chosen slot and its UI entry, and the Load and Delete buttons then act on that
 * slot. A successful load request clears the selection and raises OnStartGameRequest, so a
 * listener elsewhere starts the game.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Save.Data;
using ElleLia.VF.Save.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.UI.Presentation
{
    public class LoadGameUIController : PanelController
    {
        /// <summary>
        /// Raised only after the save manager accepts the selected slot for loading; the panel does
        /// not start the game itself.
        /// </summary>
        public event System.Action OnStartGameRequest;

        private ISaveProjectManager _saveProjectManager;
        private LoadGameUISFXCollection _sfxCollection;
        private Camera _currentCamera;

        private ElementReference _uiSlotElement;
        private Button _loadButton, _deleteButton;

        private SaveSlot _selectedSlot;
        private SaveSlotUiReference _selectedUiSlot;

        public LoadGameUIController( ref PanelControllerBaseData p_baseData, LoadGameUISFXCollection p_sfxCollection ) : base( ref p_baseData )
        {
            _saveProjectManager = SceneContainer.Project.GetElement<ISaveProjectManager>();
            _sfxCollection = p_sfxCollection;
            _currentCamera = Camera.main;

            // Element 2 holds the runtime-spawned slot entries, and element 1 holds the Load and
            // Delete buttons, which are looked up by name.
            _uiSlotElement = PanelReferences.PanelElements[ 2 ];
            _loadButton = PanelReferences.PanelElements[ 1 ].GetReference<Button>( "Load_Button" );
            _deleteButton = PanelReferences.PanelElements[ 1 ].GetReference<Button>( "Delete_Button" );

            _loadButton.onClick.AddListener( LoadButtonHandler );
            _deleteButton.onClick.AddListener( DeleteButtonHandler );
        }

        public override void OnDispose()
        {
            _saveProjectManager.OnSlotsListUpdated -= RefreshSlotsList;
            base.OnDispose();
        }

        public override void PreActivationLogic()
        {
            base.PreActivationLogic();

            // Removing the handler before adding it keeps a single subscription when the panel is
            // activated again without a deactivation in between, so one list update triggers one
            // refresh.
            _saveProjectManager.OnSlotsListUpdated -= RefreshSlotsList;
            _saveProjectManager.OnSlotsListUpdated += RefreshSlotsList;

            DisableButtons();
            RefreshSlotsList();
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();
            _saveProjectManager.OnSlotsListUpdated -= RefreshSlotsList;
        }

        /// <summary>
        /// Selection and button state are reset together: with no slot selected neither button can
        /// be clicked, so the button handlers can rely on a selected slot.
        /// </summary>
        private void DisableButtons()
        {
            _selectedSlot = null;
            _selectedUiSlot = null;

            _loadButton.interactable = false;
            _deleteButton.interactable = false;
        }

        private void LoadButtonHandler()
        {
            _sfxCollection.SelectButtonSFX?.Post( _currentCamera.gameObject );
            // If the manager rejects the slot, the selection and buttons stay as they were and no
            // event is raised.
            if ( _saveProjectManager.SelectSlotToLoadGame( _selectedSlot ) )
            {
                DisableButtons();
                OnStartGameRequest?.Invoke();
            }
        }

        private void DeleteButtonHandler()
        {
            _sfxCollection.SelectButtonSFX?.Post( _currentCamera.gameObject );
            _saveProjectManager.DeleteSlot( _selectedSlot );
            DisableButtons();
        }

        private void RefreshSlotsList()
        {
            _uiSlotElement.DestroyAllRuntimeElements();

            List<SaveSlot> slotsToCreate = _saveProjectManager.GetSaveSlots();
            
            foreach ( RectTransform uiSlotObject in _uiSlotElement.RuntimeElements )
            {
                SaveSlotUiReference uiSlot = uiSlotObject.gameObject.GetComponent<SaveSlotUiReference>();
                if ( !slotsToCreate.Contains( uiSlot.SaveSlot ) )
                {
                    _uiSlotElement.DestroyRuntimeElement( uiSlotObject );
                    continue;
                }

                uiSlot.RefreshSlotData();
                slotsToCreate.Remove( uiSlot.SaveSlot );
            }
            
            foreach ( SaveSlot saveSlot in slotsToCreate )
                CreateSaveSlot( saveSlot );

            OrderSlots();
        }

        private void CreateSaveSlot( SaveSlot p_slot )
        {
            SaveSlotUiReference uiSlot = _uiSlotElement.AddRuntimeElement().GetComponent<SaveSlotUiReference>();
            uiSlot.SetSlot( p_slot );
            // The lambda captures this slot and its entry, so clicking the entry passes both to
            // SelectSlotHandler.
            uiSlot.OnSelected += () => SelectSlotHandler( p_slot, uiSlot );
        }

        /// <summary>
        /// Sorts the entries by save time, newest first, and moves each to the end of its parent in
        /// that order, which leaves the sibling order equal to the sorted order; for example, times
        /// 10, 30 and 20 are visited as 30, 20, 10 and are laid out in that order.
        /// </summary>
        private void OrderSlots()
        {
            IOrderedEnumerable<SaveSlotUiReference> orderedSlots = _uiSlotElement.RuntimeElements
                                                                                 .Select( element => element.GetComponent<SaveSlotUiReference>() )
                                                                                 .OrderByDescending( uiSlot => uiSlot.SaveSlot.SaveUtcTime );
            foreach ( SaveSlotUiReference orderedSlot in orderedSlots )
                orderedSlot.transform.SetAsLastSibling();
        }

        private void SelectSlotHandler( SaveSlot p_slot, SaveSlotUiReference p_uiSlot )
        {
            _sfxCollection.SelectButtonSFX?.Post( _currentCamera.gameObject );

            // Clicking the entry that is already selected only plays the sound, and the selection
            // stays as it is.
            if ( _selectedUiSlot == p_uiSlot )
                return;

            if ( _selectedUiSlot != null )
                _selectedUiSlot?.ClearSelection();

            _selectedSlot = p_slot;
            _selectedUiSlot = p_uiSlot;

            // Damaged or obsolete slots can still be selected and deleted, but not loaded.
            _loadButton.interactable = !p_slot.Damaged && !p_slot.Obsolete;
            _deleteButton.interactable = true;
        }
    }
}
