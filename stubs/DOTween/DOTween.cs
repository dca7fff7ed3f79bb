// Stands in for the DOTween plug-in: tweens of alphas, colours, moves and punches that run on the
// engine's frames, moved on by a hidden updater object in the scene as DOTween's own is.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, OutSine }

    public abstract class Tween
    {
        internal float duration, elapsed;

        internal abstract bool Targets(object target);
        internal abstract void Complete();

        /// <summary>
        /// Moves the tween on by dt; true when it has ended.
        /// </summary>
        internal abstract bool Step(float dt);
    }

    public class Tweener : Tween
    {
        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal Action begin, reverse;
        internal Action<float> apply;
        bool begun;

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// Jumps to the given value and tweens back to the value the target has now.
        /// </summary>
        public Tweener From()
        {
            reverse();
            return this;
        }

        internal override bool Targets(object target) => this.target == target;
        internal override void Complete() => Step(float.MaxValue);

        internal override bool Step(float dt)
        {
            if (!begun)
            {
                begun = true;
                begin();
            }
            elapsed += dt;
            float p = elapsed >= duration ? 1f : elapsed / duration;
            apply(ease switch
            {
                Ease.Linear => p,
                Ease.InQuad => p * p,
                Ease.OutSine => MathF.Sin(p * MathF.PI / 2f),
                _ => p * (2f - p)
            });
            return p >= 1f;
        }
    }

    public class Sequence : Tween
    {
        List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// The tween then runs only inside the sequence, after the ones before it.
        /// </summary>
        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            tweens.Add(tween);
            return this;
        }

        internal override bool Targets(object target) => tweens.Any(t => t.Targets(target));

        internal override void Complete()
        {
            tweens.ForEach(t => t.Complete());
            tweens.Clear();
        }

        internal override bool Step(float dt)
        {
            if (tweens.Count > 0 && tweens[0].Step(dt))
            {
                tweens.RemoveAt(0);
            }
            return tweens.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();
        static Updater updater;

        class Updater : MonoBehaviour
        {
            void Update()
            {
                foreach (Tween tween in tweens.ToList().Where(t => t.Step(Time.deltaTime)))
                {
                    tweens.Remove(tween);
                }
            }
        }

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            // A new scene has no updater: the tweens of the old one go with it.
            if (updater == null)
            {
                tweens.Clear();
                updater = new GameObject("[DOTween]").AddComponent<Updater>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T to, float duration, Func<T, T, float, T> lerp)
        {
            T from = default;
            bool reversed = false;
            return Add(new Tweener
            {
                target = target,
                duration = duration,
                begin = () => from = reversed ? from : get(),
                apply = p => set(lerp(from, to, p)),
                reverse = () =>
                {
                    reversed = true;
                    from = to;
                    to = get();
                    set(from);
                }
            });
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float to, float duration)
        {
            return DOTween.To(target, () => target.alpha, a => target.alpha = a, to, duration, Mathf.Lerp);
        }

        public static Tweener DOFade(this UnityEngine.UI.Graphic target, float to, float duration)
        {
            return DOTween.To(target, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), to, duration, Mathf.Lerp);
        }

        public static Tweener DOColor(this UnityEngine.UI.Graphic target, Color to, float duration)
        {
            return DOTween.To(target, () => target.color, c => target.color = c, to, duration, Color.Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float to, float duration)
        {
            return DOTween.To(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), to, duration, Mathf.Lerp);
        }

        /// <summary>
        /// Shakes vibrato times around the starting scale, dying out to end on it; elasticity scales
        /// the swings back past the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return DOTween.To(target, () => target.localScale, s => target.localScale = s, punch, duration, (start, amount, p) =>
            {
                float swing = MathF.Sin(p * MathF.PI * vibrato) * (1f - p);
                return start + amount * (swing < 0 ? swing * elasticity : swing);
            });
        }

        /// <summary>
        /// Sends every tween on the target, and each sequence holding one, to its end.
        /// </summary>
        public static void DOComplete(this Component target)
        {
            foreach (Tween tween in DOTween.tweens.Where(t => t.Targets(target)).ToList())
            {
                tween.Complete();
                DOTween.tweens.Remove(tween);
            }
        }
    }
}
