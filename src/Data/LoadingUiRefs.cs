/*
 * Scene component that gives read-only access to the loading screen's canvas groups, background
 * image, tip title and text, and icon object. It also holds the loading and gameplay scene names
 * as plain strings set in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine.UI;

namespace ElleLia.VF.UI.Data
{
    using TMPro;

    /// <summary>
    /// Internal, so only code in the same assembly can reach these references.
    /// </summary>
    internal class LoadingUiRefs: MonoBehaviour
    {
        [SerializeField] private CanvasGroup _mainGroup;
        [SerializeField] private CanvasGroup _pressToContinueGroup;
        [SerializeField] private Image _loadingScreen;
        [SerializeField] private TextMeshProUGUI _tipTitle;
        [SerializeField] private TextMeshProUGUI _tipText;
        [SerializeField] private GameObject _iconGO;
        [SerializeField] private string _loadingScene;
        [SerializeField] private string _gameplayScene;
        
        
        public CanvasGroup MainGroup => _mainGroup;
        public CanvasGroup PressToContinueGroup => _pressToContinueGroup;
        public Image LoadingScreen => _loadingScreen;
        public TextMeshProUGUI TipTitle => _tipTitle;
        public TextMeshProUGUI TipText => _tipText;
        public GameObject IconGO => _iconGO;
        public string LoadingScene => _loadingScene;
        public string GameplayScene => _gameplayScene;
    }
}
