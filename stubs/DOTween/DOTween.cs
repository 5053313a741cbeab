// Replacement for DOTween (not served by any registry here): only what src/ calls, really tweening over game time.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// Only Linear and OutQuad exist here; DOTween's own Ease enum has many more values.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad
    }

    public abstract class Tween
    {
        private readonly UnityEngine.Object target;
        private readonly bool hasTarget;
        internal object id;

        protected Tween(UnityEngine.Object target)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
        }

        internal bool TargetAlive
        {
            get { return !hasTarget || target != null; }
        }

        // Moves the tween on by deltaTime; true once its time is up (Finish then sets the end value).
        internal abstract bool Advance(float deltaTime);

        internal abstract void Finish();
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localPosition, v => target.localPosition = v,
                endValue, duration, Vector3.Lerp, (a, b) => a + b);
        }

        public static TweenerCore<float> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.localPosition.y, y =>
            {
                var p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, TweenerCore<float>.LerpFloat, (a, b) => a + b);
        }

        // Goes the short way: slerp from the current localRotation to Quaternion.Euler(endValue).
        public static TweenerCore<Quaternion> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Quaternion>(target, () => target.localRotation, q => target.localRotation = q,
                Quaternion.Euler(endValue), duration, Quaternion.Slerp, null);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v,
                Vector3.one * endValue, duration, Vector3.Lerp, (a, b) => a + b);
        }

        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.alpha, a => target.alpha = a,
                endValue, duration, TweenerCore<float>.LerpFloat, (a, b) => a + b);
        }
    }

    public static class DOTween
    {
        // Stops, without completing them, the tweens given this id by SetId.
        public static void Kill(object id)
        {
            // Matches only ids given with SetId; DOTween's own Kill also accepts a target and
            // kills that target's tweens.
            TweenRunner.Kill(id);
        }
    }

    public static class DOVirtual
    {
        public static TweenerCore<float> Float(float from, float to, float duration, Action<float> onVirtualUpdate)
        {
            return new TweenerCore<float>(null, () => from, onVirtualUpdate,
                to, duration, TweenerCore<float>.LerpFloat, (a, b) => a + b);
        }
    }

    // Steps every live tween once a frame, from the Update of a hidden "DOTween" GameObject that is
    // made when first needed and made again after it has been destroyed.
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private readonly List<Tween> tweens = new List<Tween>();

        public static void Add(Tween tween)
        {
            if (instance == null)
            {
                instance = new GameObject("DOTween").AddComponent<TweenRunner>();
            }
            instance.tweens.Add(tween);
        }

        public static void Kill(object id)
        {
            if (instance != null)
            {
                instance.tweens.RemoveAll(t => Equals(t.id, id));
            }
        }

        private void Update()
        {
            var deltaTime = Time.deltaTime;
            // A copy: OnComplete often starts a new tween.
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.TargetAlive)
                {
                    tweens.Remove(tween);
                }
                else if (tween.Advance(deltaTime))
                {
                    tweens.Remove(tween);
                    tween.Finish();
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T> : Tween
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;
        private readonly float duration;
        private T startValue;
        private T endValue;
        private float elapsed;
        private bool started;
        private bool relative;
        private Ease ease = Ease.OutQuad;
        private Action onComplete;

        internal TweenerCore(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add) : base(target)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
            TweenRunner.Add(this);
        }

        internal static float LerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public TweenerCore<T> OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        public TweenerCore<T> SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public TweenerCore<T> SetId(object id)
        {
            this.id = id;
            return this;
        }

        // The end value becomes an offset from where the target stands when the tween starts.
        public TweenerCore<T> SetRelative()
        {
            relative = true;
            return this;
        }

        internal override bool Advance(float deltaTime)
        {
            if (!started)
            {
                started = true;
                startValue = getter();
                if (relative && add != null)
                {
                    endValue = add(startValue, endValue);
                }
            }
            elapsed += deltaTime;
            if (elapsed >= duration)
            {
                return true;
            }
            var t = elapsed / duration;
            setter(lerp(startValue, endValue, ease == Ease.Linear ? t : t * (2f - t)));
            return false;
        }

        internal override void Finish()
        {
            setter(endValue);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
