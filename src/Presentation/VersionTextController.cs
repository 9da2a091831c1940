/*
 * On awake, writes the application version into the assigned text, after a colored pre-alpha
 * label.
 */
using ElleLia.Core.Architecture.Data;
using TMPro;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    public class VersionTextController : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;
        
        private void Awake()
        {

            _text.SetText("<color=#F2B856>Pre-alpha:</color> " + Application.version);
        }
    }
}
