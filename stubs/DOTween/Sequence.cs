// Stand-in for DOTween's sequences (DG.Tweening.Sequence): the appended tweens and intervals play one after another,
// each frame by the scaled frame time, from the frame the sequence is made; the sequence is killed after the last.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		private static readonly List<Sequence> s_playing = new List<Sequence>();
		private readonly Queue<object> _steps = new Queue<object>();
		private float _waited;

		static Sequence()
		{
			EngineHost.FrameTick += () =>
			{
				foreach (var sequence in s_playing.ToArray()) sequence.Advance(Time.deltaTime);
				s_playing.RemoveAll(s => !s.IsActive());
			};
		}

		internal Sequence() : base(0f)
		{
			s_playing.Add(this);
		}

		public Sequence Append(Tween tween)
		{
			DOTween.Hold(tween);
			_steps.Enqueue(tween);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			_steps.Enqueue(interval);
			return this;
		}

		public Sequence Play() => this;

		protected override void Apply(float e) { }

		private void Advance(float deltaTime)
		{
			if (!IsActive()) return;
			if (_steps.Count == 0)
			{
				Kill(true);
				return;
			}
			if (_steps.Peek() is Tween tween)
			{
				if (tween.IsActive()) tween.Step(deltaTime);
				if (!tween.IsActive()) _steps.Dequeue();
			}
			else if ((_waited += deltaTime) >= (float)_steps.Peek())
			{
				_waited = 0f;
				_steps.Dequeue();
			}
		}
	}

	public static partial class DOTween
	{
		public static Sequence Sequence() => new Sequence();

		/// <summary>Takes a tween out of the frame loop: its sequence steps it.</summary>
		internal static void Hold(Tween tween) => s_tweens.Remove(tween);
	}

	public static partial class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3? start = null; // read when the tween first moves: a sequence may start it later
			return DOTween.Add(new TweenerCore<Vector3>(v => target.localScale = v,
				e => Vector3.LerpUnclamped(start ?? (start = target.localScale).Value, endValue, e), duration));
		}
	}
}
