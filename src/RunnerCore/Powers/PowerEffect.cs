/*
 * The base class for behaviour attached to a power. Power instantiates each effect, calls
 * Initialize to set the owner, and then forwards activation, per-frame updates, deactivation and
 * destruction to these virtual hooks, which do nothing by default.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.Powers
{
    public class PowerEffect : MonoBehaviour
    {

        public Power Owner { get; private set; }

        public void Initialize(Power owner)
        {
            Owner = owner;
            OnInitialized();
        }

        public virtual void OnInitialized() { }
        public virtual void OnDestroyed() { }
        public virtual void OnUpdated() { }
        public virtual void OnActivated() { }
        public virtual void OnDeactivated() { }

    }
}
