using UnityEngine;

namespace NORLAFEN.Common
{
    /// <summary>Base of the game's systems that live as ScriptableObject assets.</summary>
    public abstract class ScriptableObjectSystem : ScriptableObject
    {
        protected void OnEnable()
        {
        }
    }
}
