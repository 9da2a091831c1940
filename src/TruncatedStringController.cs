using System.Linq;
using TMPro;
using UnityEngine;

namespace ElleLia.VF.UI
{
    public class TruncatedStringController : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _textElement = null;    
        public bool WasCheckedForTruncate = false;

        /// <summary>
        /// Runs once, after layout, and only again when WasCheckedForTruncate is reset to false.
        /// </summary>
        private void LateUpdate()
        {
            if (WasCheckedForTruncate)
                return;
            
            TryTruncateText();
            WasCheckedForTruncate = true;
        }
        
        public void TryTruncateText()
        {
            // The layout has to be rebuilt first so isTextTruncated and textInfo match the current
            // text.
            Canvas.ForceUpdateCanvases();
            if (_textElement.isTextTruncated)
            {
                // Cuts two visible characters short before adding the ellipsis, e.g. 40 visible
                // characters keep the first 38 and become 41 with "...". The cut is made where the
                // first dropped glyph stands in the text, so spaces and tags before it are kept.
                TMP_TextInfo textInfo = _textElement.textInfo;
                _textElement.text = _textElement.text.Remove(textInfo.characterInfo.Take(textInfo.characterCount)
                    .Where(x => x.isVisible).ElementAt(GetVisibleCharacterCount()-2).index);
                _textElement.text += "...";
            }
        }
        
        /// <summary>
        /// Counts only rendered glyphs, so spaces and other invisible characters are not included.
        /// </summary>
        private int GetVisibleCharacterCount() 
        {
            int count = 0;
            TMP_TextInfo textInfo = _textElement.textInfo;
      
            for (int i = 0; i < textInfo.characterCount; ++i)
            {
                if (textInfo.characterInfo[i].isVisible)
                {
                    count++;
                }
            }

            return count;
        } 
    }
}
