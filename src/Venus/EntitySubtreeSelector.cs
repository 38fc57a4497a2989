/*
 * Shows only the child subtree whose entity type matches the entity controller's current type. It
 * re-applies this when the entity spawns and whenever its type changes. SwitchEntityType first
 * checks that a matching entry exists, then converts the entity and toggles the subtrees.
 * GetGameObjectForEntity returns the root configured for a type, or null if there is none.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class EntitySubtreeSelector : MonoBehaviour, IEntityTypeObjectProvider
    {
        [SerializeField] private RunnerCore.Entities.EntityController _entity;
        [SerializeField] private SelectorEntry[] _selectors;

        private void Awake()
        {
            _entity.OnSpawning.AddListener(Entity_OnSetup);
            _entity.OnEntityTypeChanged.AddListener(Entity_OnSetup);
        }

        private void Entity_OnSetup(RunnerCore.Entities.EntityController entity)
        {
            ApplyToSubtree();
        }

        public void SwitchEntityType(RunnerCore.Entities.EntityType type)
        {
            // The check runs before ConvertToType, so an unknown type leaves the entity and every
            // subtree unchanged.
            bool typeExists = false;
            foreach (SelectorEntry entry in _selectors)
            {
                if (entry.Type == type)
                {
                    typeExists = true;
                }
            }

            if (!typeExists)
            {
                Debug.LogError($"Cannot switch to {type} because it there isn't any subtree for it");
                return;
            }

            _entity.ConvertToType(type);
            ApplyToSubtree();
            // This pass activates by the requested type instead of by _entity.EntityType.
            foreach (SelectorEntry entry in _selectors)
            {
                if (entry.SubtreeRoot != null)
                {
                    entry.SubtreeRoot.SetActive(type == entry.Type);
                }
            }
        }

        private void ApplyToSubtree()
        {
            foreach (SelectorEntry entry in _selectors)
            {
                // Entries without a root are skipped. If several entries share the current type,
                // all of their roots end up active.
                if (entry.SubtreeRoot != null)
                {
                    entry.SubtreeRoot.SetActive(_entity.EntityType == entry.Type);
                }
            }
        }

        public UnityEngine.GameObject GetGameObjectForEntity(RunnerCore.Entities.EntityType entity)
        {
            foreach (SelectorEntry entry in _selectors)
            {
                // With duplicate types, the first entry in array order is returned.
                if (entry.Type == entity)
                {
                    return entry.SubtreeRoot;
                }
            }

            return null;
        }

        [Serializable]
        private struct SelectorEntry
        {
            public RunnerCore.Entities.EntityType Type;
            public GameObject SubtreeRoot;
        }
    }
}
