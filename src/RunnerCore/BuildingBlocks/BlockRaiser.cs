/*
 * Each time the block is enabled, it slides up to its authored local height from below. Awake
 * records the target height and OnEnable starts the rise. OnDisable restores the target height, so
 * a rise cut short by disabling does not leave the block lowered.
 */
using System.Collections;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class BlockRaiser : MonoBehaviour
	{
		[SerializeField] private float _raiseDuration = 0.3f;

		private Block _block;
		private float _targetY;
		
		private void Awake()
		{
			_block = GetComponent<Block>();
			_targetY = transform.localPosition.y;
		}

		private void OnEnable()
		{
			StartCoroutine(DoRaise());
		}

		private void OnDisable()
		{
			var localP = transform.localPosition;
			localP.y = _targetY;
			transform.localPosition = localP;
		}

		private IEnumerator DoRaise()
		{
			// The start depth is 2 units per cell of height, so a CellSize.y of 18 means rising 36
			// local units over _raiseDuration.
			float offsetY = _block.CellSize.y * 2f;
			float startY = _targetY - offsetY;
			
			float timer = 0;
			
			while (timer < _raiseDuration)
			{
				float t01 = timer / _raiseDuration;
				var localP = transform.localPosition;
				localP.y = Mathf.Lerp(startY, _targetY, t01);
				transform.localPosition = localP;

				timer += Time.deltaTime;

				yield return null;
			}

			var p = transform.localPosition;
			p.y = _targetY;
			transform.localPosition = p;
		}
	}
}
