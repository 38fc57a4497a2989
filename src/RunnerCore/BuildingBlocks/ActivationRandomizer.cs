using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class ActivationRandomizer : ChunkRandomizer
	{
		[Range(0f, 1f)] [SerializeField] private float _activationProbability = 0.5f;

		public override void ApplyRandomizer(NorlafenRandom random)
		{
			// The comparison is strict, so a probability of 0 keeps the object disabled for any
			// random value.
			gameObject.SetActive(random.Value() < _activationProbability);
		}

		public override void Initialize()
		{
			// Disable the game object, so the collider are not talking to the snake.
			gameObject.SetActive(false);
		}
	}
}
