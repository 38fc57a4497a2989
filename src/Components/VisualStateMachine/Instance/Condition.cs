/*
 * Base class for transition tests: a Transition fires only when IsMet is true for every one of its
 * conditions, and then it calls OnTransitionOccured on each.
 */
namespace NORLAFEN.Components.VisualStateMachine.Instance {
    public abstract class Condition : IConditionInternal {
        #region properties
        public string ID { get; private set; }
        #endregion

        #region abstract methods
        public abstract bool IsMet();

        public abstract void OnTransitionOccured();
        #endregion

        protected Condition() { }

        void IConditionInternal.SetID(string id) {
            ID = id;
        }
    }
}
