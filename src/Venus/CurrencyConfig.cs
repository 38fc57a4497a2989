/*
 * Editor-created asset linking one currency type to a display name, an IntVariable asset and an
 * icon.
 */
using UnityEngine;

using NORLAFEN.Common;

namespace NORLAFEN.Venus {

    [CreateAssetMenu(menuName = "Venus/New CurrencyConfig")]
    public class CurrencyConfig : ScriptableObject
    {
        public CurrencyType Type;
        public string PrettyName;
        public IntVariable CurrencyVariable;
        public Sprite IconSprite;
    }
}
