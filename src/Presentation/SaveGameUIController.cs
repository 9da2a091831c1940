/*
 * A save panel that lists existing slots along with a fixed new-slot entry that has a name field,
 * and saves the game to the selected one. On each activation it subscribes to the slot-list change
 * event and loads a placeholder slot from the save manager into the new-slot entry. It then clears
 * the selection and rebuilds the slot entries newest first. Saving raises OnStartSaving, blocks
 * slot selection and scene input, and hands FinishSaveHandler to the save manager; that callback
 * unblocks both and raises OnFinishSaving. A null _selectedSlot next to a selected UI entry means
 * the new-slot entry is chosen.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Save.Data;
using ElleLia.VF.Save.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.UI.Presentation
{
    public class SaveGameUIController : PanelController
    {
        /// <summary>
        /// OnStartSaving is raised before the save call, and OnFinishSaving only from the save
        /// manager's completion callback.
        /// </summary>
        public event System.Action OnStartSaving, OnFinishSaving;
        
        private ISaveProjectManager _saveProjectManager;
        private IInputSceneManager _inputSceneManager;
        private SaveGameUISFXCollection _sfxCollection;
        private Camera _currentCamera;
        
        private ElementReference _uiSlotElement;
        private Button _saveButton, _deleteButton;
        private NewSaveSlotUiReference _newSaveSlotUi;

        private SaveSlot _selectedSlot;
        private SaveSlotUiReference _selectedUiSlot;

        public SaveGameUIController( ref PanelControllerBaseData p_baseData, SaveGameUISFXCollection p_sfxCollection ) : base( ref p_baseData )
        {
            _saveProjectManager = SceneContainer.Project.GetElement<ISaveProjectManager>();
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>();
            _sfxCollection = p_sfxCollection;
            _currentCamera = Camera.main;

            _uiSlotElement = PanelReferences.PanelElements[ 2 ];
            _saveButton = PanelReferences.PanelElements[ 1 ].GetReference<Button>( "Save_Button" );
            _deleteButton = PanelReferences.PanelElements[ 1 ].GetReference<Button>( "Delete_Button" );

            _newSaveSlotUi = PanelReferences.PanelElements[ 1 ].GetReference<NewSaveSlotUiReference>( "New_Save_Slot" );
            SetupNewSaveSlot();

            _saveButton.onClick.AddListener( SaveButtonHandler );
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

            // Removing the handler before adding it keeps one subscription across repeated
            // activations.
            _saveProjectManager.OnSlotsListUpdated -= RefreshSlotsList;
            _saveProjectManager.OnSlotsListUpdated += RefreshSlotsList;
            
            SaveSlot dummySlot = _saveProjectManager.GetDummySlot();
            dummySlot.IsLoaded = true;
            _newSaveSlotUi.SetSlot( dummySlot );
            
            DisableButtons();
            RefreshSlotsList();
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();
            _saveProjectManager.OnSlotsListUpdated -= RefreshSlotsList;
        }

        private void DisableButtons()
        {
            _selectedSlot = null;
            _selectedUiSlot = null;

            _saveButton.interactable = false;
            _deleteButton.interactable = false;
        }

        private void SaveButtonHandler()
        {
            _sfxCollection.SelectButtonSFX?.Post( _currentCamera.gameObject );
            OnStartSaving?.Invoke();

            // The new-slot entry is recognised by its type, and its typed name becomes the name of
            // the new save; otherwise the chosen slot is overwritten and marked as a manual save.
            if ( _selectedUiSlot is NewSaveSlotUiReference newSlotUi )
                _saveProjectManager.SaveGameToNewSlot( newSlotUi.SaveNameInput.text, null, FinishSaveHandler );
            else
            {
                _selectedSlot.IsAutoSave = false;
                _saveProjectManager.SaveGameToSlot( _selectedSlot, null, FinishSaveHandler );
            }

            // Selection is blocked on every entry and input is disabled until FinishSaveHandler
            // reverses both. ClearSelection needs a selected entry, which holds because the Save
            // button can only be clicked after a selection.
            ToggleSelection( true );
            _selectedUiSlot.ClearSelection();
            _inputSceneManager.DisableInput();
            DisableButtons();
        }

        private void FinishSaveHandler()
        {
            ToggleSelection( false );
            _inputSceneManager.EnableInput();
            OnFinishSaving?.Invoke();
        }

        /// <summary>
        /// Passing true blocks selection on all listed entries and on the new-slot entry, and
        /// passing false allows it again.
        /// </summary>
        private void ToggleSelection( bool p_mode )
        {
            foreach ( RectTransform uiSlotObject in _uiSlotElement.RuntimeElements )
                uiSlotObject.GetComponent<SaveSlotUiReference>().DisableSelection = p_mode;

            _newSaveSlotUi.DisableSelection = p_mode;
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
            // The lambda captures this slot and its entry, so a click reports both to
            // SelectSlotHandler.
            uiSlot.OnSelected += () => SelectSlotHandler( p_slot, uiSlot );
        }

        /// <summary>
        /// Sorts the entries by save time, newest first, then moves each one to the end of its
        /// parent in that order; entries with times 10, 30 and 20 end up laid out as 30, 20, 10.
        /// </summary>
        private void OrderSlots()
        {
            IOrderedEnumerable<SaveSlotUiReference> orderedSlots = _uiSlotElement.RuntimeElements
                                                                                 .Select( element => element.GetComponent<SaveSlotUiReference>() )
                                                                                 .OrderByDescending( uiSlot => uiSlot.SaveSlot.SaveUtcTime );
            foreach ( SaveSlotUiReference orderedSlot in orderedSlots )
                orderedSlot.transform.SetAsLastSibling();
        }

        private void SetupNewSaveSlot()
        {
            // Focusing the name field selects the new-slot entry, just as clicking the entry does.
            _newSaveSlotUi.SaveNameInput.onSelect.AddListener( _ => SelectNewSlotHandler( _newSaveSlotUi ) );
            _newSaveSlotUi.OnSelected += () => SelectNewSlotHandler( _newSaveSlotUi );
            // While the player types, the Save button is enabled only for a name with at least one
            // letter or digit: "   " and "--" keep it disabled, while "a " enables it.
            _newSaveSlotUi.SaveNameInput.onValueChanged.AddListener( x => _saveButton.interactable = !string.IsNullOrEmpty( _newSaveSlotUi.SaveNameInput.text ) && _newSaveSlotUi.SaveNameInput.text.Any( char.IsLetterOrDigit ) );
        }

        private void SelectSlotHandler( SaveSlot p_slot, SaveSlotUiReference p_uiSlot )
        {
            _sfxCollection.SelectButtonSFX?.Post( _currentCamera.gameObject );
            
            _selectedUiSlot?.ClearSelection();
            
            _selectedSlot = p_slot;
            _selectedUiSlot = p_uiSlot;

            // Damaged slots and auto-saves can be selected and deleted, but not saved over.
            _saveButton.interactable = !p_slot.Damaged && !p_slot.IsAutoSave;
            _deleteButton.interactable = true;
        }

        private void SelectNewSlotHandler( NewSaveSlotUiReference p_newSaveSlotUi )
        {
            _sfxCollection.InputSlotButtonSFX?.Post( _currentCamera.gameObject );
            
            _selectedUiSlot?.ClearSelection();
            p_newSaveSlotUi.SetSelection();

            // A null slot with a selected UI entry is the new-slot state that SaveButtonHandler
            // detects by type.
            _selectedSlot = null;
            _selectedUiSlot = p_newSaveSlotUi;

            // The same rule as the typing check: the name needs at least one letter or digit.
            _saveButton.interactable = !string.IsNullOrEmpty( p_newSaveSlotUi.SaveNameInput.text ) && p_newSaveSlotUi.SaveNameInput.text.Any( char.IsLetterOrDigit );
            // The new-slot entry has no stored save yet, so there is nothing to delete.
            _deleteButton.interactable = false;
        }
    }
}
