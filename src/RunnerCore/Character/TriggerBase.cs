/*
 * Base for components that expose character enter and exit events to listeners.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using NORLAFEN.Common;
    using UnityEngine;

    public abstract class TriggerBase : MonoBehaviour
    {
        public CharacterTriggerEvent OnCharacterEnter;
        public CharacterTriggerEvent OnCharacterExit;
    }
}
