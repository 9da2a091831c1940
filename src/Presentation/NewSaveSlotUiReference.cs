/*
 * Save slot view that adds a text input for naming a new save.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ElleLia.VF.UI.Presentation
{
    public class NewSaveSlotUiReference: SaveSlotUiReference
    {
        [SerializeField] private TMP_InputField _saveNameInput;
        
        public TMP_InputField SaveNameInput => _saveNameInput;
    }
}
