/*
 * Shows one save slot and handles its hover, click and selection highlight. SetSlot stores the
 * slot, fills the view through RefreshSlotData, and then clears the selection. The refresh shows a
 * damaged look, a verifying look, or the full details with an optional obsolete-version line. A
 * click marks the slot selected and raises OnSelected, while SetSelection and ClearSelection set
 * the highlight directly.
 */
using System;
using System.Globalization;
using ElleLia.VF.Save.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;

namespace ElleLia.VF.UI.Presentation
{
    public class SaveSlotUiReference : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField] private GameObject _selection;
        [SerializeField] private GameObject _damagedFile;
        [SerializeField] private GameObject _verifying;
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _day;
        [SerializeField] private TextMeshProUGUI _population;
        [SerializeField] private TextMeshProUGUI _saveDate;
        [SerializeField] private TextMeshProUGUI _obsoleteSave;
        [SerializeField] private LocalizedString _obsoleteSaveText;
        [SerializeField] private LocalizedString _autoSaveText;
        
        private SaveSlot _saveSlot;
        /// <summary>
        /// Keeps the highlight on after the pointer leaves; only ClearSelection, which SetSlot also
        /// calls, turns it off.
        /// </summary>
        private bool _isSelected;

        public bool DisableSelection { get; set; }
        public SaveSlot SaveSlot => _saveSlot;
        
        public event Action OnSelected; 
        
        public void OnPointerEnter(PointerEventData p_eventData)
        {
            // SaveSlot is read only when DisableSelection is true, so a slot must already be set
            // in that case; otherwise hover and click are ignored unless the slot is verifying.
            if (!DisableSelection || SaveSlot.IsVerifying)
            {
                _selection.SetActive(true);
            }
        }

        public void OnPointerExit(PointerEventData p_eventData)
        {
            // A selected slot keeps its highlight when the pointer leaves.
            if (!_isSelected)
            {
                _selection.SetActive(false);
            }
        }

        public void OnPointerClick(PointerEventData p_eventData)
        {
            if (!DisableSelection || SaveSlot.IsVerifying)
            {
                _isSelected = true;
                OnSelected?.Invoke();
            }
        }
        
        public void ClearSelection()
        {
            _isSelected = false;
            _selection.SetActive(false);
        }

        public void SetSelection()
        {
            _isSelected = true;
            _selection.SetActive(true);
        }

        public void SetSlot(SaveSlot p_slot)
        {
            _saveSlot = p_slot;
            RefreshSlotData();
            // Selection is cleared after the view is filled, so a reused slot view never keeps the
            // previous slot's highlight.
            ClearSelection();
        }

        /// <summary>
        /// Damaged takes precedence: a slot that is both damaged and verifying shows only the
        /// damaged mark. A slot that is not loaded gets the verifying look.
        /// </summary>
        public void RefreshSlotData()
        {
            if (_saveSlot.Damaged)
            {
                SetSlotDamaged();
                return;
            }
            
            if (_saveSlot.IsVerifying || !_saveSlot.IsLoaded)
            {
                SetSlotVerifying();
                return;
            }

            // The fields a damaged or verifying state hid are shown again, and its marks hidden.
            _damagedFile.SetActive(false);
            _verifying.SetActive(false);
            _title.gameObject.SetActive(true);
            _day.gameObject.SetActive(true);
            // Population and save date toggle their parent objects rather than the text objects
            // themselves.
            _population.transform.parent.gameObject.SetActive(true);
            _saveDate.transform.parent.gameObject.SetActive(true);

            if (_saveSlot.Obsolete)
            {
                _obsoleteSave.gameObject.SetActive(true);
                var obsoleteString = _obsoleteSaveText.GetLocalizedString();
                // The localized text is a format string whose {0} receives the game version, so
                // "Made in {0}" with 0.3 becomes "Made in 0.3".
                _obsoleteSave.text = string.Format(obsoleteString,_saveSlot.GameVersion);
            }
            else
            {
                _obsoleteSave.gameObject.SetActive(false);
            }
            
            // Autosaves show a localized label instead of their stored save name.
            if (_saveSlot.IsAutoSave)
            {
                _title.text = _autoSaveText.GetLocalizedString();
            }
            else
            {
                _title.text = _saveSlot.SaveName;
            }
            
            _day.text = _saveSlot.Day.ToString();
            _population.text = _saveSlot.SettlersCount.ToString();
            // SaveUtcTime is read as UTC ticks and shown in local time and the current culture;
            // 14:00 UTC shows as 16:00 at UTC+2.
            _saveDate.text = new DateTime(_saveSlot.SaveUtcTime, DateTimeKind.Utc).ToLocalTime().ToString(CultureInfo.CurrentCulture);
        }

        private void SetSlotDamaged()
        {
            _damagedFile.SetActive(true);
            _verifying.SetActive(false);
            _title.gameObject.SetActive(false);
            _day.gameObject.SetActive(false);
            _population.transform.parent.gameObject.SetActive(false);
            _saveDate.transform.parent.gameObject.SetActive(false);
            // The loaded branch of RefreshSlotData shows these fields again.
            _obsoleteSave.gameObject.SetActive(false);
        }

        private void SetSlotVerifying()
        {
            _verifying.SetActive(true);
            _damagedFile.SetActive(false);
            _title.gameObject.SetActive(false);
            _day.gameObject.SetActive(false);
            _population.transform.parent.gameObject.SetActive(false);
            _saveDate.transform.parent.gameObject.SetActive(false);
            _obsoleteSave.gameObject.SetActive(false);
            
        }
    }
}
