using System;
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;
using NORLAFEN.Venus.EventsTrackerSystem;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// The characters the game knows and the ones the player owns, as the game server lists them.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/Character Inventory System")]
    public class CharacterInventorySystem : ScriptableObjectSystem
    {
        [SerializeField] private GameDataSystem _gameDataSystem;
        [SerializeField] private EventChannelCharactersListUpdated _charactersListUpdated;

        private OwnedCharacter[] _ownedCharacters = new OwnedCharacter[0];

        public CharacterConfig[] GetCharacterConfigs()
        {
            return _gameDataSystem.Config.Pets;
        }

        public OwnedCharacter[] GetOwnedCharacters()
        {
            return _ownedCharacters;
        }

        public OwnedCharacter? GetOwnedCharacter(string id)
        {
            int index = Array.FindIndex(_ownedCharacters, c => c.ID == id);
            return index < 0 ? (OwnedCharacter?)null : _ownedCharacters[index];
        }

        /// <summary>Fetches the owned characters; a character without a config in the game config is left out.</summary>
        public Promise<None, RefreshError> RefreshCharacters()
        {
            Deferred<None, RefreshError> deferred = new Deferred<None, RefreshError>();

            BackendSystem.API.FetchCharacters().Then(promise =>
            {
                if (promise.Rejected)
                {
                    deferred.Reject(RefreshErrors.From(promise.Error));
                    return;
                }

                List<OwnedCharacter> owned = new List<OwnedCharacter>();
                foreach (Character character in promise.Value)
                {
                    CharacterConfig config = _gameDataSystem.Config.GetCharacterConfig(character.ID);
                    if (config == null)
                    {
                        continue;
                    }

                    owned.Add(new OwnedCharacter
                    {
                        ID = character.ID,
                        Config = config,
                        Level = character.Level,
                        Experience = character.Experience,
                        LevelExperienceRequired = character.LevelExperienceRequired
                    });
                }

                _ownedCharacters = owned.ToArray();
                _charactersListUpdated.Raise(new EventChannelCharactersListUpdated.EventArgs { OwnedCharacters = _ownedCharacters });
                deferred.Resolve();
            });

            return deferred;
        }
    }
}
