/*
 * Asset describing a kind of entity: its prefab, whether it is cleared on revive, and how many to
 * preload.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.Entities
{
    [CreateAssetMenu(menuName = "RunnerCore/New EntityType")]
    public class EntityType : ScriptableObject
    {
        public EntityController Prefab;
        public bool ShouldClearOnRevive;
        public int PreloadAmount;
    }
}
