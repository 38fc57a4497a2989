/*
 * Shows the currency used to extend a run, re-reading it from game config each time this object is
 * enabled.
 */
using UnityEngine;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
	public class ExtendRunCurrencyDisplayUI : MonoBehaviour 
	{
		[Header("Systems")]
		[SerializeField]
		private GameDataSystem _gameData;

		[Header("UI Controls")]
		[SerializeField]
		private CurrencyDisplay _currencyDisplay;

		private void OnEnable()
		{
			_currencyDisplay.SetCurrencyType( _gameData.Config.ExtendRunConfig.CostCurrency );
		}
	}
}
