using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Visualization.Data;
using DG.Tweening;

namespace ElleLia.VF.Visualization.Logic
{
    public interface IPostProcessingSceneManager
    {
        void SetOrEnqueueDepthOfField(DepthOfFieldParams p_params);
        void ResetOrDequeueDepthOfField(object p_publisher);
    }

    /// <summary>
    /// Depth of field requests: the first holds the depth of field, later ones wait in a queue
    /// unless they override. The renderer's focus distance is a plain value tweened here.
    /// </summary>
    public class PostProcessingSceneManager : LogicManager<ISceneContainer>, IPostProcessingSceneManager
    {
        private readonly List<DepthOfFieldParams> _queue = new List<DepthOfFieldParams>();
        private readonly float _defaultFocusDistance;
        private Tweener _tween;

        public PostProcessingSceneManager(ISceneContainer p_container, float p_defaultFocusDistance) : base(p_container)
        {
            _defaultFocusDistance = p_defaultFocusDistance;
            FocusDistance = p_defaultFocusDistance;
        }

        public float FocusDistance { get; private set; }

        /// <summary>
        /// The request that holds the depth of field; null when it is reset.
        /// </summary>
        public DepthOfFieldParams? Current { get; private set; }

        public void SetOrEnqueueDepthOfField(DepthOfFieldParams p_params)
        {
            if (Current != null && !p_params.Override)
            {
                _queue.Add(p_params);
                return;
            }
            Apply(p_params);
        }

        /// <summary>
        /// The publisher's request ends; the next queued one takes over, or the default returns.
        /// </summary>
        public void ResetOrDequeueDepthOfField(object p_publisher)
        {
            _queue.RemoveAll(x => x.Publisher == p_publisher);
            if (Current?.Publisher != p_publisher)
                return;

            float duration = Current.Value.Duration;
            Ease ease = Current.Value.Ease;
            Current = null;
            if (_queue.Count > 0)
            {
                DepthOfFieldParams next = _queue.First();
                _queue.RemoveAt(0);
                Apply(next);
                return;
            }
            TweenFocus(_defaultFocusDistance, duration, ease);
        }

        private void Apply(DepthOfFieldParams p_params)
        {
            Current = p_params;
            TweenFocus(p_params.FocusDistance, p_params.Duration, p_params.Ease);
        }

        private void TweenFocus(float p_focusDistance, float p_duration, Ease p_ease)
        {
            _tween?.Kill();
            _tween = DOTween.To(() => FocusDistance, x => FocusDistance = x, p_focusDistance, p_duration).SetEase(p_ease).SetUpdate(true);
        }
    }
}
