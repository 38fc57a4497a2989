using System;

namespace NORLAFEN.Components.StateMachines
{
    /// <summary>A state whose entry and update behaviour its users give as events.</summary>
    public class SimpleState : State
    {
        public event Action<Transition> OnEntry;
        public event Action OnUpdate;

        public SimpleState(StateMachine parentStateMachine, string name) : base(parentStateMachine, name)
        {
        }

        protected override void Entry(Transition transition)
        {
            OnEntry?.Invoke(transition);
        }

        protected override void Update()
        {
            OnUpdate?.Invoke();
        }
    }
}
