/*
 * Holds the text component each announcer message instance writes into.
 */
using TMPro;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class AnnoucerMessageUI : MonoBehaviour
	{
		public TextMeshProUGUI MessageText;
	}
}
