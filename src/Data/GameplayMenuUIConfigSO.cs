using DG.Tweening;
using UnityEngine;

namespace ElleLia.VF.UI.Data
{
    /// <summary>
    /// Tween settings for the gameplay menu: ease curve, duration in seconds and a focus distance.
    /// </summary>
    [CreateAssetMenu(menuName = "Configs/Gameplay/Gameplay Menu UI Config", fileName = "Gameplay_Menu_UI_Config")]
    public class GameplayMenuUIConfigSO: ScriptableObject
    {
        [SerializeField] private Ease _ease = Ease.Linear;
        [SerializeField] private float _duration = 0.25f;
        [SerializeField] private float _focusDistance = 0.1f;
        [SerializeField] private string _hudPanelName = string.Empty;

        public Ease Ease => _ease;
        public float Duration => _duration;

        public float FocusDistance => _focusDistance;

        /// <summary>
        /// Name of the HUD panel the menu hides and shows; empty takes the scene's first HUD.
        /// </summary>
        public string HudPanelName => _hudPanelName;
    }
}
