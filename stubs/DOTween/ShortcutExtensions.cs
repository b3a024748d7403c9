// Stand-in for DOTween (DG.Tweening): the DO* shortcut tweens on engine objects (transforms,
// UI graphics, text, sliders, materials, audio). Each reads its start value when the tween
// first starts and is made with the object it was called on as its target.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        static float Lerp(float a, float b, float f) { return a + (b - a) * f; }
        static float Snap(float v, bool snap) { return snap ? MathF.Round(v) : v; }
        static Vector2 Lerp(Vector2 a, Vector2 b, float f, bool snap)
        {
            return new Vector2(Snap(Lerp(a.x, b.x, f), snap), Snap(Lerp(a.y, b.y, f), snap));
        }
        static Vector3 Lerp(Vector3 a, Vector3 b, float f, bool snap = false)
        {
            return new Vector3(Snap(Lerp(a.x, b.x, f), snap), Snap(Lerp(a.y, b.y, f), snap), Snap(Lerp(a.z, b.z, f), snap));
        }
        static float WrapDelta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        // Transform

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return new Tweener(t, duration, () => { Vector3 s = t.localScale; return f => t.localScale = Lerp(s, endValue, f); });
        }

        /// <summary>
        /// Only FastBeyond360 is handled apart. Every other mode, WorldAxisAdd and LocalAxisAdd
        /// included, turns the shortest way to endValue, as Fast does. In DOTween those two modes
        /// add endValue to the current rotation instead.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(t, duration, () =>
            {
                Vector3 s = t.eulerAngles;
                Vector3 d = mode == RotateMode.FastBeyond360
                    ? endValue - s
                    : new Vector3(WrapDelta(s.x, endValue.x), WrapDelta(s.y, endValue.y), WrapDelta(s.z, endValue.z));
                return f => t.rotation = Quaternion.Euler(s + d * f);
            });
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(t, duration, () => { Vector3 s = t.position; return f => t.position = Lerp(s, endValue, f, snapping); });
        }

        /// <summary>
        /// In this stub, randomness is ignored and the shake is always linear. Each point is an
        /// independent random offset on x and y only, while z is left unshaken. DOTween uses
        /// randomness to limit how far each shake's direction may turn from the one before.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return new Tweener(t, duration, () =>
            {
                Vector3 s = t.localScale;
                int n = Math.Max(2, (int)MathF.Round(vibrato * duration));
                Vector3[] pts = new Vector3[n + 1];   // offsets; the first and last are zero
                for (int i = 1; i < n; i++)
                {
                    float k = strength * (fadeOut ? 1f - (float)i / n : 1f);
                    pts[i] = new Vector3(UnityEngine.Random.Range(-k, k), UnityEngine.Random.Range(-k, k), 0f);
                }
                return f =>
                {
                    float x = Math.Clamp(f, 0f, 1f) * n;
                    int i = Math.Min((int)x, n - 1);
                    t.localScale = s + Lerp(pts[i], pts[i + 1], x - i);
                };
            }).SetEase(Ease.Linear);
        }

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return new Tweener(t, duration, () => { Vector2 s = t.anchoredPosition; return f => t.anchoredPosition = Lerp(s, endValue, f, snapping); });
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(t, duration, () =>
            {
                float s = t.anchoredPosition.x;
                return f => t.anchoredPosition = new Vector2(Snap(Lerp(s, endValue, f), snapping), t.anchoredPosition.y);
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(t, duration, () =>
            {
                float s = t.anchoredPosition.y;
                return f => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Snap(Lerp(s, endValue, f), snapping));
            });
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return new Tweener(t, duration, () => { Vector2 s = t.sizeDelta; return f => t.sizeDelta = Lerp(s, endValue, f, snapping); });
        }

        /// <summary>Moves to endValue along numJumps arcs of height jumpPower (a sequence, as in DOTween).</summary>
        public static Sequence DOJumpAnchorPos(this RectTransform t, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(1, numJumps);
            Tweener arc = new Tweener(t, duration, () =>
            {
                Vector2 s = t.anchoredPosition;
                return f =>
                {
                    Vector2 p = Lerp(s, endValue, f, false);
                    // Each arc here is the shape of a sine hump over the whole linear tween.
                    // DOTween builds the hops from separate eased rise-and-fall tweens.
                    p.y += jumpPower * MathF.Abs(MathF.Sin(f * MathF.PI * jumps));
                    t.anchoredPosition = new Vector2(Snap(p.x, snapping), Snap(p.y, snapping));
                };
            }).SetEase(Ease.Linear);
            Sequence seq = DOTween.Sequence().Append(arc);
            seq.target = t;
            return seq;
        }

        // UI

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return new Tweener(g, duration, () =>
            {
                Color s = g.color;
                return f => g.color = new Color(Lerp(s.r, endValue.r, f), Lerp(s.g, endValue.g, f), Lerp(s.b, endValue.b, f), Lerp(s.a, endValue.a, f));
            });
        }

        /// <summary>Tweens only the alpha; the colour's other channels are kept as they are each frame.</summary>
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return new Tweener(g, duration, () =>
            {
                float s = g.color.a;
                return f => { Color c = g.color; g.color = new Color(c.r, c.g, c.b, Lerp(s, endValue, f)); };
            });
        }

        public static Tweener DOFillAmount(this Image image, float endValue, float duration)
        {
            float end = Math.Clamp(endValue, 0f, 1f);
            return new Tweener(image, duration, () => { float s = image.fillAmount; return f => image.fillAmount = Lerp(s, end, f); });
        }

        /// <summary>Types endValue out character by character (rich-text tags are written whole).</summary>
        public static Tweener DOText(this Text text, string endValue, float duration, bool richTextEnabled = true)
        {
            string end = endValue ?? string.Empty;
            return new Tweener(text, duration, () =>
            {
                string s = text.text;
                int visible = Typed(end, int.MaxValue, richTextEnabled).Length - Typed(end, 0, richTextEnabled).Length;
                return f => text.text = f <= 0f ? s : Typed(end, (int)MathF.Round(visible * Math.Min(f, 1f)), richTextEnabled);
            });
        }

        static string Typed(string s, int count, bool rich)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                int close = rich && s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > i) { sb.Append(s, i, close - i + 1); i = close; continue; }
                if (count <= 0) continue;
                sb.Append(s[i]);
                count--;
            }
            return sb.ToString();
        }

        public static Tweener DOValue(this Slider slider, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(slider, duration, () => { float s = slider.value; return f => slider.value = Snap(Lerp(s, endValue, f), snapping); });
        }

        // Others

        public static Tweener DOFloat(this Material material, float endValue, string property, float duration)
        {
            return new Tweener(material, duration, () => { float s = material.GetFloat(property); return f => material.SetFloat(property, Lerp(s, endValue, f)); });
        }

        public static Tweener DOPitch(this AudioSource source, float endValue, float duration)
        {
            return new Tweener(source, duration, () => { float s = source.pitch; return f => source.pitch = Lerp(s, endValue, f); });
        }
    }
}
