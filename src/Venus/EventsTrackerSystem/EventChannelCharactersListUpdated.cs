/*
 * Event channel asset whose payload carries an array of owned characters; instances are created
 * from the asset menu.
 */
using UnityEngine;
using NORLAFEN.Common;

namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(menuName = "Venus/Events Tracker/Event Channels/Characters List Updated")]
    public class EventChannelCharactersListUpdated : EventChannel<EventChannelCharactersListUpdated.EventArgs>
    {
        public struct EventArgs
        {
            public OwnedCharacter[] OwnedCharacters;
        }
    }
}
