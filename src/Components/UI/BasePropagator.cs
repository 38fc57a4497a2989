/*
 * Provides the shared loop for propagators. When the members array is non-empty, Start syncs once
 * unconditionally and LateUpdate syncs again only when the subclass reports a change.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    /// <summary>
    /// Non-generic base, so a single serialized list can hold propagators of any member type.
    /// </summary>
    public abstract class RootPropagator : MonoBehaviour { }
    public abstract class BasePropagator<T> : RootPropagator where T : Component
    {
        // Private variables
        [SerializeField] protected T[] _members;

        // Common references
        protected abstract bool HasPropertiesChanged { get; }

        // Private methods
        protected abstract void Sync();

        private void Start()
        {
            if (_members == null || _members.Length < 1)
            {
                return;
            }

            Sync();
        }

        private void LateUpdate()
        {
            if (_members == null || _members.Length < 1)
            {
                return;
            }

            if (HasPropertiesChanged)
            {
                Sync();
            }
        }
    }
}
