/*
 * A one-shot flag: Set raises it and asks the machine to recheck transitions, while Reset lowers
 * it without a recheck.
 */
namespace NORLAFEN.Components.VisualStateMachine.Instance {
    public class TriggerParameter : Parameter {
        private bool _value = false;

        #region properties
        public bool Value {
            get { return _value; }
        }

        #endregion

        public void Set() {
            _value = true;
            NotifyParameterChanged();
        }

        public void Reset() {
            _value = false;
        }
    }
}
