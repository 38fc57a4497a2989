/*
 * Describes one purchasable store entry: its display data, its price, the catalog items it grants,
 * and an optional in-app purchase product.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NORLAFEN.Common;

namespace NORLAFEN.Venus
{
	public struct StoreGood
	{
		public string ID;
		public string Name;
		public string Description;
		public Sprite Image;
		public CurrencyValue Cost;
		public CatalogItemWithAmount[] Items;

		public bool IsIAP;
		public UnityEngine.Purchasing.Product IapOrNull;

		public bool HasCharacterContained
		{
			get
			{
				// Items must not be null; the check matches exact type only, so subclasses of
				// CatalogItemCharacter do not count.
				foreach (var item in Items)
				{
					if (item.Item.GetType() == typeof(CatalogItemCharacter))
					{
						return true;
					}
				}

				return false;
			}
		}
	}
}
