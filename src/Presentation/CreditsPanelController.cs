/*
 * Scrolls a credits block upward through a masked area after a start delay, and raises
 * OnExitCredits when the block has passed the mask or the close input is performed. The
 * constructor caches the block, the mask and a start position one mask height below zero. Each
 * activation resets position, flag and timer and subscribes the close handler, which deactivation
 * removes. OnUpdate waits out ScrollDelay before moving the block each frame.
 */
using System;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using UnityEngine;


namespace ElleLia.VF.UI.Presentation
{
    public partial class CreditsPanelController : PanelController
    {
        private IInputSceneManager _inputSceneManager;
        private CreditsPanelData _data;
        private RectTransform _credits, _creditsMask;
        private Vector2 _creditsStartPos;
        /// <summary>
        /// False during the start delay and once the end is reached; true while the block moves.
        /// </summary>
        private bool _scroll;
        private float _delayTimer;

        public event Action OnExitCredits;

        public CreditsPanelController(ref PanelControllerBaseData p_baseData, CreditsPanelData p_data)
            : base(ref p_baseData)
        {
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>(true);
            _data              = p_data;
            _credits           = PanelReferences.PanelElements[1].Transform;
            _creditsMask       = PanelReferences.PanelElements[2].Transform;

            // With a mask 400 high, the block starts at y = -400.
            _creditsStartPos = new Vector2(0, -_creditsMask.rect.height);
        }

        public override void OnStart()
        {
            base.OnStart();
            _inputSceneManager.EnableUiInput += () => IsActive;
        }

        public override void PreActivationLogic()
        {
            base.PreActivationLogic();
            _credits.anchoredPosition = _creditsStartPos;
            _scroll = false;
            _delayTimer = 0;
        }

        public override void ActivationLogic()
        {
            base.ActivationLogic();
            _scroll     = false;
            _delayTimer = 0;

            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed += ClosePanelHandler;
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();
            _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= ClosePanelHandler;
        }

        public override void OnUpdate()
        {
            if (!IsActive)
                return;

            // Unscaled time keeps the credits moving even when game time is paused.
            float l_deltaTime = Time.unscaledDeltaTime;

            if (!_scroll)
            {
                _delayTimer += l_deltaTime;

                if (_delayTimer >= _data.ScrollDelay)
                    _scroll = true;

                return;
            }

            // Speed is multiplied by 10 per second, so ScrollSpeed 5 at a 0.02 s frame moves the
            // block 1 unit.
            _credits.anchoredPosition =
                new Vector2(_credits.anchoredPosition.x,
                            _credits.anchoredPosition.y + _data.ScrollSpeed * 10 * l_deltaTime);

            if (IsCreditsAboveMask())
            {
                _scroll = false;
                OnExitCredits?.Invoke();
            }
        }

        private bool IsCreditsAboveMask()
        {
            // With a block 2000 high, scrolling ends on the first frame where y exceeds 2000.
            return _credits.anchoredPosition.y > _credits.rect.height;
        }

        /// <summary>
        /// The close input uses the same event as reaching the end, so a listener handles both
        /// cases the same way.
        /// </summary>
        private void ClosePanelHandler() => OnExitCredits?.Invoke();
    }
}
