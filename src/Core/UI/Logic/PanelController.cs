using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;
using DG.Tweening;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    /// <summary>
    /// Logic of one panel, built by its scheme. Showing runs PreActivationLogic, the fade in, then
    /// ActivationLogic; hiding runs PreDeactivationLogic, the fade out, deactivation, then
    /// DeactivationLogic.
    /// </summary>
    public abstract class PanelController
    {
        private readonly CanvasGroup _canvasGroup;
        private bool _visible;

        protected PanelController(ref PanelControllerBaseData p_baseData)
        {
            SceneContainer = p_baseData.SceneContainer;
            PanelReferences = p_baseData.PanelReferences;
            AdditionalPanelData = p_baseData.AdditionalPanelData;
            SubPanels = p_baseData.SubPanels;
            Tooltips = p_baseData.Tooltips;
            _canvasGroup = PanelReferences.GetComponent<CanvasGroup>() ?? PanelReferences.gameObject.AddComponent<CanvasGroup>();
        }

        public ISceneContainer SceneContainer { get; }
        public PanelReferences PanelReferences { get; }
        public AdditionalPanelData AdditionalPanelData { get; }
        public Dictionary<string, PanelController> SubPanels { get; }
        public Dictionary<string, Tooltip> Tooltips { get; }
        public string Name => PanelReferences.name;

        /// <summary>
        /// True from the end of showing until the end of hiding.
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// The fade running now, null when none runs.
        /// </summary>
        public Tween CurrentTween { get; private set; }

        /// <summary>
        /// Raised when showing (true) or hiding (false) has finished.
        /// </summary>
        public event Action<bool> OnSetActive;

        public static void SetCursorAvailability(bool p_available) => Cursor.visible = p_available;

        public virtual void OnStart() { }
        public virtual void OnUpdate() { }
        public virtual void OnDispose() { }
        public virtual void PreActivationLogic() { }
        public virtual void ActivationLogic() { }
        public virtual void PreDeactivationLogic() { }
        public virtual void DeactivationLogic() { }

        /// <summary>
        /// Fades with the panel's fade in or fade out time; forced, it acts at once.
        /// </summary>
        public virtual void ShowHidePanel(bool p_show, bool p_force = false)
        {
            ShowHidePanel(p_show, p_show ? AdditionalPanelData.FadeInTime : AdditionalPanelData.FadeOutTime, p_force);
        }

        /// <summary>
        /// A panel already shown or showing is not shown again, nor one hidden or hiding hidden
        /// again; forced, its fade ends at once. A fade the other way is stopped first.
        /// </summary>
        public void ShowHidePanel(bool p_show, float p_time, bool p_force = false)
        {
            if (p_show == _visible)
            {
                if (p_force)
                    CurrentTween?.Kill(true);
                return;
            }

            _visible = p_show;
            CurrentTween?.Kill();
            CurrentTween = null;
            if (p_show)
            {
                PanelReferences.gameObject.SetActive(true);
                PreActivationLogic();
            }
            else
                PreDeactivationLogic();

            if (p_force || p_time <= 0)
            {
                _canvasGroup.alpha = p_show ? 1 : 0;
                CompleteShowHide(p_show);
                return;
            }

            CurrentTween = _canvasGroup.DOFade(p_show ? 1 : 0, p_time).SetUpdate(true).OnComplete(() =>
            {
                CurrentTween = null;
                CompleteShowHide(p_show);
            });
        }

        private void CompleteShowHide(bool p_show)
        {
            IsActive = p_show;
            if (p_show)
                ActivationLogic();
            else
            {
                PanelReferences.gameObject.SetActive(false);
                DeactivationLogic();
            }
            OnSetActive?.Invoke(p_show);
        }

        /// <summary>
        /// A panel that does not open with its scene starts hidden, without running its logic.
        /// </summary>
        internal void HideAtStart()
        {
            _canvasGroup.alpha = 0;
            PanelReferences.gameObject.SetActive(false);
        }
    }
}
