/*
 * Sets the header of the not-enough-currency screen each time its slice prepares to show. The
 * navigation context supplies the missing cost, whose currency type is looked up in game data, and
 * that config's pretty name, upper-cased, fills the header format.
 */
using System;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using TMPro;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class NotEnoughCurrencyStateInfo : StateInfo
	{
		public CurrencyValue Cost;
	}

	public class NotEnoughCurrencyUI : MonoBehaviour
	{
		[SerializeField] private Slice _slice;

		[SerializeField] private TextMeshProUGUI _headerText;

		[SerializeField] private GameDataSystem _gameDataSystem;
		[SerializeField] private string _headerTextFmt = "NOT ENOUGH {0}S";
        
		void Awake()
		{
			_slice.OnPrepareShow += Slice_OnPrepareShow;
		}
		
		void Slice_OnPrepareShow()
		{
			_slice.NavigationContext.TryGet(out NotEnoughCurrencyStateInfo notEnoughCurrencyStateInfo);
			CurrencyConfig config = _gameDataSystem.Config.GetCurrencyConfig(notEnoughCurrencyStateInfo.Cost.Type);
            
			_headerText.SetText(string.Format(_headerTextFmt, config.PrettyName.ToUpper()));
		}
	}
}
