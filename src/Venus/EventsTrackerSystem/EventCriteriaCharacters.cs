/*
 * Criteria asset for character goals. It stores a character ID, a required level and a context,
 * and builds a characters tracker from itself when asked. The tracker needs the dependencies
 * asset, so GetTracker refuses to build one without it.
 */
using UnityEngine;
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(
        fileName = "Criteria_Characters",
        menuName = "Venus/Events Tracker/Event Criteria/Characters")]
    public class EventCriteriaCharacters : EventCriteria
    {
        public enum Contexts
        {
            Level,
            Own
        }

        /// <summary>
        /// Default for the character ID field, exposed as a public constant.
        /// </summary>
        public const string AnyCharacterValue = "Any";

        [SerializeField]
        private int _characterLevel;

        [Header("Dependencies")]
        [SerializeField]
        private EventDependenciesCharacters _dependencies;

        [Header("Characters Related Criteria")]
        [SerializeField]
        [StringInList(typeof(StringInListDrawersHelper), "AllCharacterIDs")]
        private string _characterID = AnyCharacterValue;

        [SerializeField]
        private Contexts _context = Contexts.Own;

        public Contexts Context { get { return _context; } }

        public EventDependenciesCharacters Dependencies { get { return _dependencies; } }

        public int CharacterLevel { get { return _characterLevel; } }
        public string CharactedID { get { return _characterID; } }

        public override EventTracker GetTracker()
        {
            // Missing dependencies fail with an exception that names both the tracker type and the
            // dependency type it needs, instead of producing a tracker without them.
            if (_dependencies == null)
            {
                throw new EventDependenciesRequiredException(
                    typeof(EventTrackerCharacters),
                    typeof(EventDependenciesCharacters));
            }

            return new EventTrackerCharacters(this);
        }
    }
}
