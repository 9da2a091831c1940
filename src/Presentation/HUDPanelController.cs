using System;
using System.Collections;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.UI.Data;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace ElleLia.VF.UI.Presentation
{
    /// <summary>
    /// <br>Panel controller of HUD.</br>
    /// </summary>
    public partial class HUDPanelController : PanelController
    {
        private ICoroutinesProjectManager _coroutines;
        private Transform _reticle;
        public CanvasGroup Fader { get; private set; }

        /// <summary>
        /// Looks up the coroutine runner and the reticle and fader references, so panel element
        /// slots 1 and 2 must hold them in that order.
        /// </summary>
        public HUDPanelController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
            _coroutines = SceneContainer.Project.GetElement<ICoroutinesProjectManager>(true);
            _reticle = PanelReferences.PanelElements[1].Transform;
            Fader = PanelReferences.PanelElements[2].GetReference<CanvasGroup>("Fader");
        }

        public override void PreActivationLogic()
        {
            // The HUD hides the cursor whenever it becomes active, which hands pointer control
            // back to gameplay.
            SetCursorAvailability(false);
        }

        /// <summary>
        /// <br>Set reticle's state.</br>
        /// </summary>
        /// <param name="p_set"> New reticle's state. </param>
        public void SetReticle(bool p_set)
        {
            _reticle.gameObject.SetActive(p_set);
        }

        /// <summary>
        /// <inheritdoc cref="FadeInRoutine(float, Action, bool)"/>
        /// </summary>
        /// <param name="p_time"> The time to fade in. Starts from 1 to 0. </param>
        /// <param name="p_action"> Action that will be invoked at the end. </param>
        public void FadeIn(float p_time, Action p_action = null)
        {
            _coroutines.StartCoroutine(FadeInRoutine(p_time, p_action), this);
        }

        /// <summary>
        /// <inheritdoc cref="FadeOutRoutine(float, Action, bool)"/>
        /// </summary>
        /// <param name="p_time"> The time to fade out. Starts from 0 to 1. </param>
        /// <param name="p_action"> Action that will be invoked at the end. </param>
        public void FadeOut(float p_time, Action p_action = null)
        {
            _coroutines.StartCoroutine(FadeOutRoutine(p_time, p_action), this);
        }

        /// <summary>
        /// <br>Routine for fade out.</br>
        /// <br>Set alpha value to 1 at the end.</br>
        /// </summary>
        /// <param name="p_time"> The time to fade out. Starts from 0 to 1. </param>
        /// <param name="p_action"> Action that will be invoked at the end. </param>
        /// <param name="p_setFaderSiblingIndex"> Set UI fader to last in hierarchy? </param>
        public IEnumerator FadeOutRoutine(float p_time, Action p_action = null, bool p_setFaderSiblingIndex = true)
        {
            // Making the fader the parent's last child draws it over every sibling, so it covers
            // the whole HUD.
            if (p_setFaderSiblingIndex)
                Fader.transform.SetSiblingIndex(Fader.transform.parent.childCount - 1);

            Fader.gameObject.SetActive(true);
            Fader.alpha = 0;

            // Unscaled time keeps the fade running while time is paused. With a time of 1 and
            // frames of 0.25 s, alpha steps through 0, 0.25, 0.5, 0.75.
            for (float t = 0; t < p_time; t += Time.unscaledDeltaTime)
            {
                Fader.alpha = t / p_time;
                yield return null;
            }

            // The loop stops before t reaches the time, so alpha is set to exactly 1 here. A time
            // of zero or less skips the loop and jumps straight to 1.
            Fader.alpha = 1;
            p_action?.Invoke();
        }

        /// <summary>
        /// <br>Routine for fade in.</br>
        /// <br>Set alpha value to 0 at the end.</br>
        /// </summary>
        /// <param name="p_time"> The time to fade in. Starts from 1 to 0. </param>
        /// <param name="p_action"> Action that will be invoked at the end. </param>
        /// <param name="p_setFaderSiblingIndex"> Set UI fader to last in hierarchy? </param>
        public IEnumerator FadeInRoutine(float p_time, Action p_action = null, bool p_setFaderSiblingIndex = true)
        {
            if (p_setFaderSiblingIndex)
                Fader.transform.SetSiblingIndex(Fader.transform.parent.childCount - 1);

            Fader.gameObject.SetActive(true);
            // The starting alpha is the time value itself, not 1. A time above 1 only lasts until
            // the first loop step sets alpha to t / time, which is 1.
            Fader.alpha = p_time;

            // Counts down from the time, so alpha falls from 1 toward 0. A time of zero or less
            // skips straight to the final alpha of 0.
            for (float t = p_time; t > 0; t -= Time.unscaledDeltaTime)
            {
                Fader.alpha = t / p_time;
                yield return null;
            }

            Fader.alpha = 0;
            p_action?.Invoke();
        }
    }
}
