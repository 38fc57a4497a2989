// Stand-in for Demigiant's DOTween (DG.Tweening): tweens that advance on each frame of the player loop by the scaled
// frame time (the unscaled one while defaultTimeScaleIndependent is set), with DOTween's default ease (OutQuad), calling OnComplete and killing themselves when they end.
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public delegate void TweenCallback();

	public abstract partial class Tween
	{
		internal TweenCallback onComplete;
		private readonly float _duration;
		private float _elapsed;
		private bool _isActive = true;
		// Whether the tween runs on unscaled time, as DOTween's default was when it was made.
		internal readonly bool _isIndependentUpdate = DOTween.defaultTimeScaleIndependent;

		protected Tween(float duration)
		{
			_duration = duration;
		}

		public bool IsActive() => _isActive;

		public void Kill(bool complete = false)
		{
			if (!_isActive)
			{
				return;
			}
			if (complete)
			{
				_elapsed = _duration;
				Apply(1f);
			}
			_isActive = false;
			if (complete)
			{
				onComplete?.Invoke();
			}
		}

		internal void Step(float deltaTime)
		{
			_elapsed += deltaTime;
			float t = _duration <= 0f ? 1f : Mathf.Clamp01(_elapsed / _duration);
			Apply(1f - (1f - t) * (1f - t));
			if (t >= 1f)
			{
				Kill(true);
			}
		}

		/// <summary>Sets the tweened value at eased position e (0 to 1).</summary>
		protected abstract void Apply(float e);
	}

	public abstract class Tweener : Tween
	{
		protected Tweener(float duration) : base(duration) { }
	}

	internal sealed class TweenerCore<T> : Tweener
	{
		private readonly Func<float, T> _valueAt;
		private readonly DOSetter<T> _setter;

		public TweenerCore(DOSetter<T> setter, Func<float, T> valueAt, float duration) : base(duration)
		{
			_setter = setter;
			_valueAt = valueAt;
		}

		protected override void Apply(float e) => _setter(_valueAt(e));
	}

	public static partial class DOTween
	{
		private static readonly List<Tween> s_tweens = new List<Tween>();

		/// <summary>New tweens ignore Time.timeScale (the DOTween settings asset's "Time Scale Independent").</summary>
		public static bool defaultTimeScaleIndependent;

		static DOTween()
		{
			EngineHost.FrameTick += () =>
			{
				foreach (var tween in s_tweens.ToArray())
				{
					try
					{
						if (tween.IsActive()) tween.Step(tween._isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
					}
					catch (Exception e)
					{
						Debug.LogWarning("DOTween: a tween's target failed and the tween was killed: " + e.Message);
						tween.Kill();
					}
				}
				s_tweens.RemoveAll(t => !t.IsActive());
			};
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			s_tweens.Add(tween);
			return tween;
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			float start = getter();
			return Add(new TweenerCore<float>(setter, e => start + (endValue - start) * e, duration));
		}

		/// <summary>Shakes around the start value, with a strength that fades out, and ends on the start value.</summary>
		public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength = 3f,
			int vibrato = 10, float randomness = 90f, bool ignoreZAxis = true, bool fadeOut = true)
		{
			Vector3 start = getter();
			return Add(new TweenerCore<Vector3>(setter, e =>
			{
				if (e >= 1f) return start;
				Vector3 offset = Random.insideUnitSphere * strength * (fadeOut ? 1f - e : 1f);
				if (ignoreZAxis) offset.z = 0f;
				return start + offset;
			}, duration));
		}
	}

	public static partial class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static partial class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			Vector3 start = target.localScale;
			return DOTween.Add(new TweenerCore<Vector3>(v => target.localScale = v,
				e => Vector3.LerpUnclamped(start, Vector3.one * endValue, e), duration));
		}
	}
}
