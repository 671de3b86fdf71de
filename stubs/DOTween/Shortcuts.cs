// Stand-in for DOTween (DG.Tweening): the chained settings, Kill/DOKill and the shortcut tweens
// (DOMove, DOScale, DOAnchorPos, DOFade, DOText...) that the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T Play<T>(this T t) where T : Tween { return t; }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		// Accepts null, like DOTween; complete first sends the tween to its end (not for endless loops).
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.killed) return;
			if (complete && t.loops >= 0) t.Goto(t.FullDuration);
			t.killed = true;
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener To(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
		{
			Vector3 s = Vector3.zero;
			return new Tweener(target, duration, () => s = get(), p => set(s * (1 - p) + end * p));
		}

		static Tweener To(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end)
		{
			float s = 0;
			return new Tweener(target, duration, () => s = get(), p => set(s * (1 - p) + end * p));
		}

		// Fast mode: each angle turns the short way round.
		static Tweener Rotate(Transform t, Vector3 end, float duration, bool local)
		{
			Vector3 d = Vector3.zero;
			return new Tweener(t, duration, () =>
			{
				Vector3 s = local ? t.localEulerAngles : t.eulerAngles;
				d = new Vector3(Turn(s.x, end.x), Turn(s.y, end.y), Turn(s.z, end.z));
			}, p =>
			{
				Vector3 v = end - d * (1 - p);
				if (local) t.localEulerAngles = v; else t.eulerAngles = v;
			});
		}

		static float Turn(float from, float to) { return ((to - from) % 360 + 540) % 360 - 180; }
		static float Snap(float v, bool snapping) { return snapping ? MathF.Round(v) : v; }

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
		{
			return To(t, duration, () => t.position, v => t.position = v, endValue);
		}

		public static Tweener DOMoveX(this Transform t, float endValue, float duration)
		{
			return To(t, duration, () => t.position.x, x => { Vector3 v = t.position; v.x = x; t.position = v; }, endValue);
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
		{
			return To(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
		}

		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
		{
			return To(t, duration, () => t.localPosition.x, x => { Vector3 v = t.localPosition; v.x = x; t.localPosition = v; }, endValue);
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
		{
			return To(t, duration, () => t.localPosition.y, y => { Vector3 v = t.localPosition; v.y = y; t.localPosition = v; }, endValue);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return To(t, duration, () => t.localScale, v => t.localScale = v, endValue);
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration)
		{
			return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(t, endValue, duration, false);
		}

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(t, endValue, duration, true);
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
		{
			return To(t, duration, () => new Vector3(t.anchoredPosition.x, t.anchoredPosition.y, 0),
				v => t.anchoredPosition = new Vector2(Snap(v.x, snapping), Snap(v.y, snapping)), new Vector3(endValue.x, endValue.y, 0));
		}

		public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
		{
			return To(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(Snap(x, snapping), t.anchoredPosition.y), endValue);
		}

		public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
		{
			return To(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Snap(y, snapping)), endValue);
		}

		public static Tweener DOFade(this Graphic g, float endValue, float duration)
		{
			return To(g, duration, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue);
		}

		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
		{
			return To(r, duration, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; }, endValue);
		}

		// Types the text: the shown prefix of endValue grows with the progress.
		public static Tweener DOText(this Text t, string endValue, float duration, bool richTextEnabled = true)
		{
			// richTextEnabled is ignored and the prefix is cut by characters, so a tag can show
			// half typed, unlike DOTween, which with rich text on types only the visible text.
			return new Tweener(t, duration, null, p => t.text = endValue.Substring(0, Math.Clamp((int)MathF.Round(endValue.Length * p), 0, endValue.Length)));
		}

		// Kills the running tweens whose target is this component; returns how many.
		public static int DOKill(this Component c, bool complete = false)
		{
			int n = 0;
			foreach (Tween t in DOTweenComponent.tweens.ToArray())
				if ((object)t.target == c && !t.killed) { t.Kill(complete); n++; }
			return n;
		}
	}
}
