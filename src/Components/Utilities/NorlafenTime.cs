using UnityEngine;

namespace NORLAFEN.Components.Utilities
{
	/// <summary>
	/// The game's clock: paused (popups, tutorials) or slowed down (bullet time). Either one sets Unity's time scale.
	/// </summary>
	public class NorlafenTime
	{
		public static readonly NorlafenTime Instance = new NorlafenTime();

		private bool _isPaused;
		private float _bulletTimeModifier = 1f;

		public bool IsPaused
		{
			get { return _isPaused; }
			set { _isPaused = value; Apply(); }
		}

		public float BulletTimeModifier
		{
			get { return _bulletTimeModifier; }
			set { _bulletTimeModifier = value; Apply(); }
		}

		private void Apply()
		{
			Time.timeScale = _isPaused ? 0f : _bulletTimeModifier;
		}
	}
}
