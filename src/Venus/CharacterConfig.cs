/*
 * Editor-created asset holding one character's settings: display name, power color, energy cost,
 * upgrades, motor and graphics references, and panel sprites.
 */
using UnityEngine;

using NORLAFEN.RunnerCore.Character;

namespace NORLAFEN.Venus {

    [CreateAssetMenu(menuName = "Venus/New Character Config")]
    public class CharacterConfig : ScriptableObject {
        public string PrettyName;
        public ColorType PowerColor;
        public int EnergyCost = 5;
        public PowerUpgrades PowerUpgrades;
        public CharacterMotorConfig MotorConfig;
        public CharacterGraphicsReference Graphics;
        public Sprite IconSprite;
        public Sprite PowerReadySprite, PowerSprite; // Used in char panel

        /// <summary>
        /// The virtual good short code from gamesparks
        /// </summary>
        public string VirtualGoodShortCode;


        /// <summary>
        /// The ID is the asset's own name, so renaming the asset changes the ID that
        /// GameConfig.GetCharacterConfig matches against.
        /// </summary>
        public string ID => name;
    }
}
