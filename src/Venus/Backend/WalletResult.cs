/*
 * Maps each currency ID string to an integer amount.
 */
using System.Collections.Generic;

namespace NORLAFEN.Venus.Backend
{
	public struct WalletResult
	{
		public Dictionary<string, int> Currencies;
	}
}
