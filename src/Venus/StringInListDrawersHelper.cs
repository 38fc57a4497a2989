using System.Collections.Generic;
using NORLAFEN.Venus.EventsTrackerSystem;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// The lists of strings the inspector offers for fields marked with a StringInListAttribute.
    /// </summary>
    public static class StringInListDrawersHelper
    {
        /// <summary>"Any", then the ID of each character config loaded.</summary>
        public static string[] AllCharacterIDs()
        {
            List<string> ids = new List<string> { EventCriteriaCharacters.AnyCharacterValue };
            foreach (CharacterConfig character in Object.FindObjectsOfType<CharacterConfig>())
            {
                ids.Add(character.ID);
            }
            return ids.ToArray();
        }
    }
}
