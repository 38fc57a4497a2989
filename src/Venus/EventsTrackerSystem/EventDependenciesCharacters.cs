/*
 * Dependencies for the character tracker: the inventory it reads owned characters from at
 * construction, and the channel that announces later changes to that list.
 */
using UnityEngine;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(fileName = "Dependencies_Characters", menuName = "Venus/Events Tracker/Event Dependencies/Characters")]
    public class EventDependenciesCharacters : EventDependencies
    {
        [Header("Systems")]
        public CharacterInventorySystem CharacterInventorySystem = null;
        [Header("Events")]
        public EventChannelCharactersListUpdated CharactersListUpdated = null;
    }
}
