/*
 * Adds this pickup's serialized score, with no color, to the score of the character whose motor is
 * passed in.
 */
using NORLAFEN.RunnerCore.Character;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class BasicPointPickup : MonoBehaviour
    {
        [SerializeField] private int _score;

        public void ApplyScore(CharacterMotor motor)
        {
            var stats = motor.GetComponent<CharacterInfo>();
            stats.Score.AddScore(_score, ColorType.None);
        }
    }
}
