// Stand-in for DOTween: tweens that advance every frame (scaled time, or unscaled with SetUpdate(true))
// and interpolate with their ease; the shortcuts DOFade, DOAnchorPosX and DOKill the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only three eases exist in this stub, and Advance treats anything but InQuad and OutQuad as
    /// linear; DOTween's Ease enum offers many more curves.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T p_value);

    public class Tween
    {
        internal object Target;
        internal float Duration, Elapsed;
        internal Ease EaseType = Ease.OutQuad;
        internal bool IsIndependentUpdate;
        internal Action<float> Apply;
        internal TweenCallback Completed;

        public void Kill(bool p_complete = false)
        {
            if (!DOTween.Tweens.Remove(this) || !p_complete)
                return;
            Apply(1);
            Completed?.Invoke();
        }

        /// <summary>Moves the tween on; true once it has reached its end.</summary>
        internal bool Advance(float p_deltaTime)
        {
            Elapsed += p_deltaTime;
            float t = Duration <= 0 ? 1 : Math.Min(Elapsed / Duration, 1);
            Apply(EaseType switch
            {
                Ease.InQuad => t * t,
                Ease.OutQuad => t * (2 - t),
                _ => t
            });
            return t >= 1;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();

        internal static Tweener To(object p_target, float p_from, float p_to, float p_duration, Action<float> p_setter)
        {
            var tweener = new Tweener
            {
                Target = p_target,
                Duration = p_duration,
                Apply = p_t => p_setter(p_from + (p_to - p_from) * p_t)
            };
            Tweens.Add(tweener);
            return tweener;
        }

        public static Tweener To(DOGetter<float> p_getter, DOSetter<float> p_setter, float p_endValue, float p_duration) =>
            To(p_setter, p_getter(), p_endValue, p_duration, x => p_setter(x));

        internal static void Update(float p_deltaTime, float p_unscaledDeltaTime)
        {
            foreach (Tween tween in Tweens.ToArray())
            {
                if (!Tweens.Contains(tween) || !tween.Advance(tween.IsIndependentUpdate ? p_unscaledDeltaTime : p_deltaTime))
                    continue;
                Tweens.Remove(tween);
                tween.Completed?.Invoke();
            }
        }

        /// <summary>
        /// DOTween's KillAll also takes a complete flag and targets or ids to spare; this one
        /// clears every tween without completing any or calling back.
        /// </summary>
        public static int KillAll()
        {
            int count = Tweens.Count;
            Tweens.Clear();
            return count;
        }

        internal static int Kill(object p_target, bool p_complete)
        {
            Tween[] killed = Tweens.Where(x => x.Target == p_target).ToArray();
            foreach (Tween tween in killed)
                tween.Kill(p_complete);
            return killed.Length;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T p_tween, Ease p_ease) where T : Tween
        {
            p_tween.EaseType = p_ease;
            return p_tween;
        }

        /// <summary>True: the tween runs on unscaled time, so it moves while the game is paused.</summary>
        public static T SetUpdate<T>(this T p_tween, bool p_isIndependentUpdate) where T : Tween
        {
            p_tween.IsIndependentUpdate = p_isIndependentUpdate;
            return p_tween;
        }

        public static T OnComplete<T>(this T p_tween, TweenCallback p_action) where T : Tween
        {
            p_tween.Completed = p_action;
            return p_tween;
        }

        /// <summary>Tweens play as soon as they are made, so this only hands the tween back.</summary>
        public static T Play<T>(this T p_tween) where T : Tween => p_tween;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup p_target, float p_endValue, float p_duration) =>
            DOTween.To(p_target, p_target.alpha, p_endValue, p_duration, x => p_target.alpha = x);

        public static Tweener DOFade(this Image p_target, float p_endValue, float p_duration) =>
            DOTween.To(p_target, p_target.color.a, p_endValue, p_duration, x => p_target.color = new Color(p_target.color.r, p_target.color.g, p_target.color.b, x));

        public static Tweener DOAnchorPosX(this RectTransform p_target, float p_endValue, float p_duration) =>
            DOTween.To(p_target, p_target.anchoredPosition.x, p_endValue, p_duration, x => p_target.anchoredPosition = new Vector2(x, p_target.anchoredPosition.y));

        /// <summary>Kills the target's tweens; with p_complete they jump to their end and call back.</summary>
        public static int DOKill(this Component p_target, bool p_complete = false) => DOTween.Kill(p_target, p_complete);
    }
}
