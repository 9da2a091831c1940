// Stand-in for TextMeshPro: TextMeshProUGUI (text, colour, and truncation computed from the text and
// the character capacity of its box) and TMP_InputField (text, onSelect, onValueChanged).
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        /// <summary>Where the character stands in the text.</summary>
        public int index;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = Array.Empty<TMP_CharacterInfo>();
    }

    public class TextMeshProUGUI : Behaviour
    {
        [SerializeField] private string _text = string.Empty;
        /// <summary>How many characters the text box holds; 0 is no limit.</summary>
        [SerializeField] private int _capacity;

        public Color color = Color.white;

        public string text { get => _text; set => _text = value ?? string.Empty; }

        public bool isTextTruncated => _capacity > 0 && _text.Length > _capacity;

        /// <summary>One entry a character; those past the capacity and white space are not rendered.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                var info = new TMP_TextInfo { characterCount = _text.Length, characterInfo = new TMP_CharacterInfo[_text.Length] };
                for (int i = 0; i < _text.Length; i++)
                    info.characterInfo[i] = new TMP_CharacterInfo
                    {
                        isVisible = (_capacity == 0 || i < _capacity) && !char.IsWhiteSpace(_text[i]),
                        index = i
                    };
                return info;
            }
        }

        public void SetText(string p_text) => text = p_text;
        public void SetText(string p_text, bool p_syncTextInputBox) => text = p_text;
    }

    public class TMP_InputField : Behaviour
    {
        [SerializeField] private string _text = string.Empty;

        public UnityEvent<string> onSelect = new UnityEvent<string>();
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get => _text;
            set
            {
                value ??= string.Empty;
                if (value == _text)
                    return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>Focuses the field, as a click on it does.</summary>
        public void Select() => onSelect.Invoke(_text);
    }
}
