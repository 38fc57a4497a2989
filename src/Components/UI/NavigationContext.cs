using System.Collections.Generic;
using System.Linq;

namespace NORLAFEN.Components.UI
{
    /// <summary>Where a navigation goes (a view) and the state it hands to that view's slices, one of each type.</summary>
    public class NavigationContext
    {
        private readonly List<StateInfo> _states = new List<StateInfo>();

        public NavigationContext(ViewConfig view, params StateInfo[] states)
        {
            View = view;
            foreach (var state in states)
            {
                Set(state);
            }
        }

        public ViewConfig View { get; private set; }

        public void Set<T>(T state) where T : StateInfo
        {
            _states.RemoveAll(s => s.GetType() == state.GetType());
            _states.Add(state);
        }

        public bool TryGet<T>(out T state) where T : StateInfo
        {
            state = _states.OfType<T>().FirstOrDefault();
            return state != null;
        }

        public T Get<T>() where T : StateInfo
        {
            TryGet(out T state);
            return state;
        }
    }
}
