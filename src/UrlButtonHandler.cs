/*
 * Opens the configured link when the button is clicked. It posts the optional Wwise sound on the
 * main camera, then opens the page in the Steam overlay when Steam is initialized and in the
 * system browser otherwise. The click listener is attached only while the component is enabled.
 */
using Steamworks;
using AK.Wwise;
using ElleLia.VF.UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.UI
{
    [RequireComponent(typeof(Button))]
    public class UrlButtonHandler:MonoBehaviour
    {
        [SerializeField] private UrlLinkDefinitionSO _link = null;
        [SerializeField] private Button _button = null;
        [SerializeField] private AK.Wwise.Event _sfx = null;
        private Camera _currentCamera = null;

        public void OnEnable()
        {
            // The main camera is cached on each enable and serves as the game object the sound is
            // posted on.
            _currentCamera = Camera.main;
            _button.onClick.AddListener(OpenURL);
        }

        public void OnDisable()
        {
            _button.onClick.RemoveListener(OpenURL);
        }

        private void OpenURL()
        {
            _sfx?.Post(_currentCamera.gameObject);
            
            if (!SteamManager.Initialized)
            {
                Application.OpenURL(_link.Url);
                return;
            }

            SteamFriends.ActivateGameOverlayToWebPage(_link.Url,EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
        }
        
    }
}
