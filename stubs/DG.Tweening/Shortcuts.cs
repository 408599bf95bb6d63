// Stand-in for DOTween's shortcut methods on transforms, sprite renderers, images and canvas groups.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Snapping is ignored by this and every other move shortcut in this stub, whereas DOTween
        /// rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(t, duration, () => t.position, v => t.position = v, endValue);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, duration, () => t.position, v => t.position = v, 0, endValue);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, duration, () => t.position, v => t.position = v, 1, endValue);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, duration, () => t.localPosition, v => t.localPosition = v, 0, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, duration, () => t.localPosition, v => t.localPosition = v, 1, endValue);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Each angle turns the short way round to its end value.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = Vector3.zero, by = Vector3.zero;
            return DOTween.Add(new Tweener(t, duration, () =>
            {
                from = t.localEulerAngles;
                by = new Vector3(Turn(from.x, endValue.x), Turn(from.y, endValue.y), Turn(from.z, endValue.z));
            }, e => t.localRotation = Quaternion.Euler(from + by * e)));
        }

        private static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        /// <summary>A Sequence that moves to endValue in numJumps hops of jumpPower height.</summary>
        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            var jump = new Tweener(t, duration, () => from = t.localPosition, e =>
            {
                Vector3 p = Vector3.LerpUnclamped(from, endValue, e);
                float hop = e * Math.Max(1, numJumps) % 1f;
                p.y += jumpPower * 4f * hop * (1f - hop);
                t.localPosition = p;
            }).SetEase(Ease.Linear);
            Sequence s = DOTween.Sequence();
            s.target = t;
            return s.Insert(0f, jump);
        }

        /// <summary>Swings about the start scale, dying out, and ends where it began.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // Elasticity is ignored in this stub, whereas DOTween uses it to set how far the punch
            // swings back past the start value.
            return Wobble(t, duration, () => t.localScale, v => t.localScale = v, e => punch * ((1f - e) * Mathf.Sin(e * Mathf.PI * Math.Max(1, vibrato))));
        }

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return Wobble(t, duration, () => t.localPosition, v => t.localPosition = v, e => punch * ((1f - e) * Mathf.Sin(e * Mathf.PI * Math.Max(1, vibrato))));
        }

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // Shakes along a fixed path with no randomness here: randomness and fadeOut are
            // ignored and the strength always dies out, whereas DOTween shakes in random
            // directions.
            return Wobble(t, duration, () => t.localPosition, v => t.localPosition = v, e =>
                new Vector3(Mathf.Sin(e * Mathf.PI * vibrato), Mathf.Cos(e * Mathf.PI * vibrato * 1.3f) * Mathf.Sin(e * Mathf.PI), 0f) * (strength * (1f - e)));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            // Complete is ignored here as in Kill, so killed tweens stay where they are instead of
            // jumping to their end values and firing OnComplete as in DOTween.
            return DOTween.Kill(target);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return Fade(r, duration, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), endValue);
        }

        public static Tweener DOFade(this Image image, float endValue, float duration)
        {
            return Fade(image, duration, () => image.color.a, a => image.color = new Color(image.color.r, image.color.g, image.color.b, a), endValue);
        }

        public static Tweener DOFade(this CanvasGroup group, float endValue, float duration)
        {
            return Fade(group, duration, () => group.alpha, a => group.alpha = a, endValue);
        }

        private static Tweener Move(Component target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => from = get(), e => set(Vector3.LerpUnclamped(from, endValue, e))));
        }

        /// <summary>Moves one axis (0 x, 1 y) and leaves the others to whatever else moves them.</summary>
        private static Tweener Axis(Component target, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float endValue)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(target, duration, () => from = axis == 0 ? get().x : get().y, e =>
            {
                Vector3 p = get();
                float v = from + (endValue - from) * e;
                if (axis == 0)
                {
                    p.x = v;
                }
                else
                {
                    p.y = v;
                }
                set(p);
            }));
        }

        private static Tweener Wobble(Component target, float duration, Func<Vector3> get, Action<Vector3> set, Func<float, Vector3> offset)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => from = get(), e => set(from + offset(e))).SetEase(Ease.Linear));
        }

        private static Tweener Fade(Component target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(target, duration, () => from = get(), e => set(from + (endValue - from) * e)));
        }
    }
}
