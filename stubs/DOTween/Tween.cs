// Stand-in for DOTween (DG.Tweening): a small working tween engine (tweens, sequences, easing, loops),
// driven each frame by a hidden behaviour's Update, with only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public enum Ease { Linear, OutQuad, OutSine, OutQuart, InBack, OutBack }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast }

	public abstract class Tween
	{
		internal UnityEngine.Object target;
		internal float delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool started, isComplete, killed;

		internal abstract float Duration { get; }
		internal float FullDuration => delay + Duration * Math.Max(1, loops);
		internal virtual void OnStart() { }
		// Shows the state at `time` (0..Duration) of loop number `loop`.
		internal abstract void Render(int loop, float time);

		// Moves the tween to `t` seconds after it was created (delay included).
		internal void Goto(float t)
		{
			if (killed || isComplete) return;
			if ((object)target != null && target == null) { killed = true; return; }
			elapsed = t;
			if (t < delay) return;
			if (!started) { started = true; OnStart(); }
			float d = Duration, lt = t - delay;
			bool done = d <= 0 || loops >= 0 && lt >= d * loops - 1e-5f;
			int loop = done ? Math.Max(0, loops - 1) : (int)(lt / d);
			Render(loop, done ? d : lt - loop * d);
			if (!done || killed) return;
			isComplete = true;
			if (onComplete != null) onComplete();
		}

		internal void Rewind()
		{
			if (!started) return;
			isComplete = false;
			elapsed = 0;
			Render(0, 0);
		}

		public CustomYieldInstruction WaitForCompletion() { return new TweenWait(this); }

		internal static float Evaluate(Ease e, float t)
		{
			if (t <= 0) return 0;
			if (t >= 1) return 1;
			const float s = 1.70158f;
			switch (e)
			{
				case Ease.Linear: return t;
				case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
				case Ease.OutQuart: return 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t);
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				default: return 1 - (1 - t) * (1 - t);
			}
		}
	}

	public class Tweener : Tween
	{
		readonly float m_Duration;
		readonly Action m_OnStart;
		readonly Action<float> m_Apply;

		// onStart reads the start values; apply sets the value at an eased position (0 start, 1 end).
		internal Tweener(UnityEngine.Object target, float duration, Action onStart, Action<float> apply)
		{
			this.target = target;
			m_Duration = duration;
			m_OnStart = onStart;
			m_Apply = apply;
			DOTweenComponent.Add(this);
		}

		internal override float Duration => m_Duration;
		internal override void OnStart() { if (m_OnStart != null) m_OnStart(); }

		internal override void Render(int loop, float time)
		{
			float p = m_Duration > 0 ? time / m_Duration : 1;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
			m_Apply(Evaluate(ease, p));
		}
	}

	public class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> m_Items = new List<KeyValuePair<float, Tween>>();
		float m_Duration;
		int m_Loop = -1;

		internal Sequence() { DOTweenComponent.Add(this); }

		internal override float Duration => m_Duration;

		// The appended tween is driven by the sequence from now on, not on its own.
		public Sequence Append(Tween t)
		{
			DOTweenComponent.tweens.Remove(t);
			m_Items.Add(new KeyValuePair<float, Tween>(m_Duration, t));
			m_Duration += t.FullDuration;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			m_Duration += interval;
			return this;
		}

		internal override void Render(int loop, float time)
		{
			if (loop != m_Loop)
			{
				// A new loop: finish the last one, then put the children back to their start values.
				if (m_Loop >= 0) foreach (var i in m_Items) i.Value.Goto(i.Value.FullDuration);
				for (int k = m_Items.Count - 1; k >= 0; k--) m_Items[k].Value.Rewind();
				m_Loop = loop;
			}
			foreach (var i in m_Items)
			{
				if (time >= i.Key) i.Value.Goto(time - i.Key);
				if (i.Value.killed) { killed = true; return; }
			}
		}
	}

	class TweenWait : CustomYieldInstruction
	{
		readonly Tween m_Tween;
		public TweenWait(Tween t) { m_Tween = t; }
		public override bool keepWaiting => !m_Tween.isComplete && !m_Tween.killed;
	}

	public static class DOTween
	{
		public static Sequence Sequence() { return new Sequence(); }
	}

	// The hidden behaviour that advances every running tween by Time.deltaTime each frame.
	class DOTweenComponent : MonoBehaviour
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent s_Instance;

		internal static void Add(Tween t)
		{
			if (s_Instance == null)
			{
				var go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
		}

		void Update()
		{
			foreach (var t in tweens.ToArray()) t.Goto(t.elapsed + Time.deltaTime);
			tweens.RemoveAll(t => t.killed || t.isComplete);
		}
	}
}
