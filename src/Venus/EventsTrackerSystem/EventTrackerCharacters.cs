

/*
 * Reports progress from the player's owned characters by overwriting the stored value rather than
 * adding to it. The inventory is evaluated once when the tracker is built, and again each time the
 * characters-list channel fires with a new list. Every evaluation recomputes from the full list,
 * so repeated events never double count. Dispose removes the channel subscription.
 */
namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public class EventTrackerCharacters : EventTracker
    {
        private EventCriteriaCharacters _criteria = null;


        public EventTrackerCharacters(EventCriteriaCharacters criteria)
        {
            _criteria = criteria;
            _criteria.Dependencies.CharactersListUpdated.OnTriggered += this.OwnedCharactersUpdatedListener;
            
            ParseOwnedCharacters(_criteria.Dependencies.CharacterInventorySystem.GetOwnedCharacters());
        }

        ~EventTrackerCharacters()
        {
            Dispose();
        }

        public override void Dispose()
        {
            _criteria.Dependencies.CharactersListUpdated.OnTriggered -= this.OwnedCharactersUpdatedListener;

            base.Dispose();
        }



        private void OwnedCharactersUpdatedListener(EventChannelCharactersListUpdated.EventArgs args)
        {
            ParseOwnedCharacters(args.OwnedCharacters);
        }

        /// <summary>
        /// A null list is ignored. All reports use ValueUpdate with forceUpdate true, so they
        /// replace progress even when below the target, and a result of zero raises nothing.
        /// </summary>
        private void ParseOwnedCharacters(OwnedCharacter[] ownedCharacters)
        {
            if (ownedCharacters != null)
            {
                switch (_criteria.Context)
                {
                    // Level context: with the "Any" ID it counts owned characters at or above the
                    // required level, so levels 2, 5 and 7 against a requirement of 5 give 2. With
                    // a specific ID the result is 1 once that character qualifies.
                    case EventCriteriaCharacters.Contexts.Level:

                        int updateLevel = 0;

                        for (int i = 0; i < ownedCharacters.Length; i++)
                        {
                            if (_criteria.CharactedID == "Any")
                            {
                                if (ownedCharacters[i].Level >= _criteria.CharacterLevel)
                                {
                                    updateLevel++;
                                }
                            }
                            else if (ownedCharacters[i].ID == _criteria.CharactedID && ownedCharacters[i].Level >= _criteria.CharacterLevel)
                            {
                                updateLevel = 1;
                                break;
                            }
                        }

                        if (updateLevel > 0)
                        {
                            ValueUpdate(updateLevel, true);
                        }

                        break;

                    // Own context: with "Any" the value is the size of the list; otherwise it is 1
                    // as soon as the named character is found.
                    case EventCriteriaCharacters.Contexts.Own:

                        if (_criteria.CharactedID == "Any")
                        {
                            ValueUpdate(ownedCharacters.Length, true);
                        }
                        else
                        {
                            for (int i = 0; i < ownedCharacters.Length; i++)
                            {
                                if (ownedCharacters[i].ID == _criteria.CharactedID)
                                {
                                    ValueUpdate(1, true);
                                    break;
                                }
                            }
                        }

                        break;
                }
            }
        }
    }
}
