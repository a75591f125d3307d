/*
 * A minimal state machine: one current state, entered and exited on change, updated by its owner
 * every frame. A state that exits leaves the machine without a state.
 */
namespace LanleTix
{
    public class FSM
    {
        public State CurrentState { get; private set; }

        public void ChangeState(State state)
        {
            CurrentState?.OnExit();
            CurrentState = state;
            CurrentState?.OnEnter();
        }

        public void Update()
        {
            CurrentState?.OnUpdate();
        }

        public abstract class State
        {
            protected readonly FSM fsm;

            protected State(FSM fsm)
            {
                this.fsm = fsm;
            }

            public virtual void OnEnter() { }

            public virtual void OnUpdate() { }

            public virtual void OnExit() { }

            protected void Exit()
            {
                if (fsm.CurrentState == this)
                {
                    fsm.ChangeState(null);
                }
            }
        }
    }
}
