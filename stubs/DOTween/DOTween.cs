// Stand-in for DOTween (DG.Tweening): tweens that interpolate their value over game time, one
// step a frame, with the shortcuts, settings and controls that the game's scripts use. A tween
// whose target is destroyed is killed silently, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { Linear, InCubic, OutQuad }

    public class Tween
    {
        internal Object target;
        internal object id;
        internal float delay, duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool paused, killed;
        internal Func<Action<float>> setup;
        Action<float> apply;
        Action onUpdate, onComplete;

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween SetId(object id)
        {
            this.id = id;
            return this;
        }

        public Tween OnUpdate(Action action)
        {
            onUpdate = action;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        // The start value is read when the delay is over, as DOTween does.
        internal void Step(float dt)
        {
            if (target == null)
            {
                killed = true;
                return;
            }
            if (paused) return;
            elapsed += dt;
            if (elapsed < delay) return;
            apply ??= setup();
            float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            apply(ease == Ease.Linear ? t : ease == Ease.InCubic ? t * t * t : t * (2 - t));
            onUpdate?.Invoke();
            if (t < 1) return;
            killed = true;
            onComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Only tweens whose id equals the argument are matched. DOTween's Pause and Play also
        /// match a tween whose target is the argument.
        /// </summary>
        public static void Pause(object id) => tweens.Where(t => Equals(t.id, id)).ToList().ForEach(t => t.paused = true);
        public static void Play(object id) => tweens.Where(t => Equals(t.id, id)).ToList().ForEach(t => t.paused = false);

        internal static Tween To(Object target, float duration, Func<Action<float>> setup)
        {
            var tween = new Tween { target = target, duration = duration, setup = setup };
            tweens.Add(tween);
            return tween;
        }

        internal static void Step(float dt)
        {
            foreach (Tween tween in tweens.ToList()) if (!tween.killed) PlayerLoop.Guard(() => tween.Step(dt));
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) => DOTween.To(target, duration, () =>
        {
            Vector3 from = target.localScale;
            return t => target.localScale = Vector3.Lerp(from, endValue, t);
        });

        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tween DOScaleY(this Transform target, float endValue, float duration) => DOTween.To(target, duration, () =>
        {
            float from = target.localScale.y;
            return t => target.localScale.y = from + (endValue - from) * t;
        });

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) => DOTween.To(target, duration, () =>
        {
            Vector3 from = target.position;
            return t => target.position = Vector3.Lerp(from, endValue, t);
        });

        public static Tween DOMoveY(this Transform target, float endValue, float duration) => DOTween.To(target, duration, () =>
        {
            float from = target.position.y;
            return t => target.position.y = from + (endValue - from) * t;
        });

        /// <summary>Moves from the current position through each point in turn, an equal time for each leg.</summary>
        public static Tween DOPath(this Transform target, Vector3[] path, float duration) => DOTween.To(target, duration, () =>
        {
            // Each leg gets the same share of the time. DOTween keeps one speed along the whole
            // path, so there a leg's time follows its length.
            Vector3[] points = new[] { target.position }.Concat(path).ToArray();
            return t =>
            {
                float at = t * (points.Length - 1);
                int leg = Math.Min((int)at, points.Length - 2);
                target.position = Vector3.Lerp(points[leg], points[leg + 1], at - leg);
            };
        });

        public static Tween DOFade(this Graphic target, float endValue, float duration) => DOTween.To(target, duration, () =>
        {
            float from = target.color.a;
            return t => target.color.a = from + (endValue - from) * t;
        });

        public static Tween DOFade(this AudioSource target, float endValue, float duration) => DOTween.To(target, duration, () =>
        {
            float from = target.volume;
            return t => target.volume = from + (endValue - from) * t;
        });

        public static Tween DOFillAmount(this Image target, float endValue, float duration) => DOTween.To(target, duration, () =>
        {
            float from = target.fillAmount;
            return t => target.fillAmount = from + (endValue - from) * t;
        });

        /// <summary>Kills the target's tweens; their callbacks don't run.</summary>
        public static void DOKill(this Component target) => DOTween.tweens.ForEach(t => t.killed |= ReferenceEquals(t.target, target));
    }

    /// <summary>
    /// An animation set up in the scene: here a pulse of its object's scale, repeated until it is
    /// paused or killed.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        Tween tween;

        public void DOPlay()
        {
            if (tween == null || tween.killed) Pulse(1.1f, delay);
            else tween.paused = false;
        }

        public void DOPause()
        {
            if (tween != null) tween.paused = true;
        }

        public void DORestart()
        {
            DOKill();
            DOPlay();
        }

        public void DOKill()
        {
            if (tween != null) tween.killed = true;
            tween = null;
        }

        /// <summary>
        /// The animation is always this scale pulse between 1.1 and 1, 0.4 s each way, repeated
        /// without end. A real DOTweenAnimation plays the type, duration and loops set in its
        /// inspector.
        /// </summary>
        void Pulse(float scale, float wait) =>
            tween = transform.DOScale(scale, 0.4f).SetDelay(wait).OnComplete(() => Pulse(scale > 1 ? 1 : 1.1f, 0));
    }
}
