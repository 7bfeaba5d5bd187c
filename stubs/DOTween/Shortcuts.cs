// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions, DOTweenModuleUI, DOTweenModuleSprite):
// each tween's target is the object the shortcut was called on, so DOKill/DOComplete on that object reach it.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random s_Random = new System.Random();

        static Vector3 Step(Vector3 s, Vector3 e, float f) { return s + (e - s) * f; }

        /// <summary>
        /// DOMove and DOMoveX take no snapping argument here, unlike DOTween's versions.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => { Vector3 s = target.position; return f => target.position = Step(s, endValue, f); });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => { float s = target.position.x; return f => { Vector3 p = target.position; p.x = s + (endValue - s) * f; target.position = p; }; });
        }

        /// <summary>
        /// The snapping argument is ignored here and in every shortcut below that takes one; in
        /// DOTween, snapping rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => { float s = target.position.y; return f => { Vector3 p = target.position; p.y = s + (endValue - s) * f; target.position = p; }; });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => { Vector3 s = target.localPosition; return f => target.localPosition = Step(s, endValue, f); });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => { float s = target.localPosition.x; return f => { Vector3 p = target.localPosition; p.x = s + (endValue - s) * f; target.localPosition = p; }; });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => { float s = target.localPosition.y; return f => { Vector3 p = target.localPosition; p.y = s + (endValue - s) * f; target.localPosition = p; }; });
        }

        // Linear path from the current position through the points, at constant speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration)
        {
            // Only a linear path with fixed settings exists here. DOTween's DOPath also takes a
            // PathType such as CatmullRom, a PathMode and a resolution.
            return new Tweener(target, duration, () =>
            {
                Vector3[] points = new Vector3[path.Length + 1];
                points[0] = target.position;
                Array.Copy(path, 0, points, 1, path.Length);
                float total = 0f;
                for (int i = 1; i < points.Length; i++) total += Vector3.Distance(points[i - 1], points[i]);
                return f =>
                {
                    float d = total * f;
                    for (int i = 1; i < points.Length; i++)
                    {
                        float len = Vector3.Distance(points[i - 1], points[i]);
                        if (d <= len || i == points.Length - 1)
                        {
                            target.position = Step(points[i - 1], points[i], len > 0f ? d / len : 1f);
                            return;
                        }
                        d -= len;
                    }
                };
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 s = local ? target.localEulerAngles : target.eulerAngles;
                Quaternion sq = local ? target.localRotation : target.rotation;
                Vector3 d = endValue - s;
                if (mode == RotateMode.Fast)
                {
                    // Shortest way round on each axis.
                    d.x = Wrap(d.x); d.y = Wrap(d.y); d.z = Wrap(d.z);
                }
                return f =>
                {
                    Quaternion q;
                    if (mode == RotateMode.LocalAxisAdd) q = sq * Quaternion.Euler(endValue * f);
                    else if (mode == RotateMode.WorldAxisAdd) q = Quaternion.Euler(endValue * f) * sq;
                    else q = Quaternion.Euler(s + d * f);
                    if (local) target.localRotation = q;
                    else target.rotation = q;
                };
            });
        }

        static float Wrap(float a)
        {
            a %= 360f;
            return a > 180f ? a - 360f : a < -180f ? a + 360f : a;
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new Tweener(target, duration, () => { Quaternion s = target.rotation; return f => target.rotation = Quaternion.Slerp(s, endValue, f); });
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new Tweener(target, duration, () => { Quaternion s = target.localRotation; return f => target.localRotation = Quaternion.Slerp(s, endValue, f); });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => { Vector3 s = target.localScale; return f => target.localScale = Step(s, endValue, f); });
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => { float s = target.localScale.x; return f => { Vector3 v = target.localScale; v.x = s + (endValue - s) * f; target.localScale = v; }; });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => { float s = target.localScale.y; return f => { Vector3 v = target.localScale; v.y = s + (endValue - s) * f; target.localScale = v; }; });
        }

        // A punch swings vibrato half-waves around the start value, dying away and ending on it.
        static float Punch(float f, int vibrato, float elasticity)
        {
            float w = (float)Math.Sin(f * Math.PI * vibrato) * (1f - f);
            return w < 0f ? w * elasticity : w;
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return new Tweener(target, duration, () => { Vector3 s = target.localPosition; return f => target.localPosition = s + punch * Punch(f, vibrato, elasticity); });
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new Tweener(target, duration, () => { Vector3 s = target.localScale; return f => target.localScale = s + punch * Punch(f, vibrato, elasticity); });
        }

        // Random offsets in X and Y around the start position (fading out when fadeOut), back on it at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // Vibrato and randomness are ignored here, and each frame picks a fresh random
            // direction. In DOTween, vibrato sets how much the shake vibrates, and randomness
            // limits how far each new direction may turn, with 0 shaking along a single direction.
            return new Tweener(target, duration, () =>
            {
                Vector3 s = target.localPosition;
                return f =>
                {
                    double a = s_Random.NextDouble() * 2 * Math.PI;
                    float r = f >= 1f ? 0f : strength * (fadeOut ? 1f - f : 1f);
                    target.localPosition = s + new Vector3((float)Math.Cos(a) * r, (float)Math.Sin(a) * r, 0f);
                };
            });
        }

        /// <summary>
        /// Returns nothing here; DOTween's DOKill returns the number of tweens it killed.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.ForEach(target, false, t => t.Kill(complete));
        }

        /// <summary>
        /// Completing here always runs OnComplete and then OnKill. DOTween's DOComplete fires
        /// callbacks only when its withCallbacks argument is true.
        /// </summary>
        public static void DOComplete(this Component target)
        {
            DOTween.ForEach(target, false, t => t.Complete());
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => { float s = target.alpha; return f => target.alpha = s + (endValue - s) * f; });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, duration, () => { Vector2 s = target.anchoredPosition; return f => target.anchoredPosition = s + (endValue - s) * f; });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => { float s = target.anchoredPosition.x; return f => { Vector2 p = target.anchoredPosition; p.x = s + (endValue - s) * f; target.anchoredPosition = p; }; });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => { float s = target.anchoredPosition.y; return f => { Vector2 p = target.anchoredPosition; p.y = s + (endValue - s) * f; target.anchoredPosition = p; }; });
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return ToColor(target, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ToAlpha(target, endValue, duration);
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return ToColor(target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return ToAlpha(target, endValue, duration);
        }

        public static Tweener DOColor(this Outline target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () => { Color s = target.effectColor; return f => target.effectColor = s + (endValue - s) * f; });
        }

        static Tweener ToColor(Graphic target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () => { Color s = target.color; return f => target.color = s + (endValue - s) * f; });
        }

        static Tweener ToAlpha(Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => { float s = target.color.a; return f => { Color c = target.color; c.a = s + (endValue - s) * f; target.color = c; }; });
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () => { Color s = target.color; return f => target.color = s + (endValue - s) * f; });
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => { float s = target.color.a; return f => { Color c = target.color; c.a = s + (endValue - s) * f; target.color = c; }; });
        }
    }
}
