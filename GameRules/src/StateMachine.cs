/*
 * Runs a set of integer-keyed states, each with enter, update and exit callbacks. Callers register
 * states with AddState and request a change with SetState, but the change only happens inside the
 * next Update. Update first runs the current state's update callback; then, if a request is
 * pending, it runs the old state's exit, records it as the last state and runs the new state's
 * enter. A planner table gives each registered state a successor, which SetNextStatePlanned
 * requests.
 */
using System.Collections.Generic;

namespace GameRules
{
    public class StateMachine
    {
        /// <summary>
        /// -1 means no state: no current, last or pending state, or no planned successor.
        /// </summary>
        private static int INVALID_STATE = -1;

        private struct S_State
        {
            public StateFunction OnEnterState;
            public StateFunction OnUpdateState;
            public StateFunction OnExitState;
        }

        public delegate void StateFunction();

        private Dictionary<int, S_State> states = new Dictionary<int, S_State>();
        private Dictionary<int, int> nextStatesPlanner = new Dictionary<int, int>();

        /// <summary>
        /// Set only by SetStateWithIntermediateState and never read inside this class, so callers
        /// use them to decide where to go once the intermediate state is done.
        /// </summary>
        public bool IsIntermediateState { get; private set; } = false;
        public int StateAfterIntermediate { get; private set; } = INVALID_STATE;

        private int lastState = INVALID_STATE;
        private int currentState = INVALID_STATE;
        private int nextState = INVALID_STATE;

        private bool isDebugActive = false;
        private string debugName = "";

        public void Reset()
        {
            states.Clear();
            nextStatesPlanner.Clear();
            this.lastState = INVALID_STATE;
            this.currentState = INVALID_STATE;
            this.nextState = INVALID_STATE;
        }

        public void AddState(int i_State, StateFunction OnEnter, StateFunction OnUpdate, StateFunction OnExit)
        {
            S_State newState = new S_State();
            newState.OnEnterState = OnEnter;
            newState.OnUpdateState = OnUpdate;
            newState.OnExitState = OnExit;
            // Dictionary.Add throws if the id is already registered, so each id can be added only
            // once until Reset.
            states.Add(i_State, newState);
            nextStatesPlanner.Add(i_State, INVALID_STATE); // By default, we need to initialize the dictionnary, to avoid heavy research...
        }

        // DEBUG STATE MACHINE
        public void SetActiveDebugLog(string str_StateMachineName, bool b_IsActive)
        {
            debugName = str_StateMachineName;
            isDebugActive = b_IsActive;
        }

        private void castExit()
        {
            // Skips the exit callback on the very first transition, when there is no current state
            // yet.
            if (currentState != INVALID_STATE)
            {
                states[currentState].OnExitState();
            }
        }

        private void castEnter()
        {
            states[currentState].OnEnterState();
        }

        private void goToNextState(int nextStateRequested)
        {
            if (nextStateRequested != INVALID_STATE)
            {
                castExit();
                // Exit runs while currentState is still the old state and enter runs after the
                // switch, so callbacks that call GetState see their own state.
                lastState = currentState;
                currentState = nextStateRequested;
                castEnter();
            }
        }

        private bool canSetState(int newState, bool forceSameState)
        {
            bool canChangeState = true;
            // Example: with current state 3, SetState(3) is ignored, while SetState(3, true) later
            // runs exit 3, then enter 3, and sets lastState to 3.
            if (newState == this.currentState && !forceSameState) canChangeState = false;
            return canChangeState;
        }

        public int GetLastState() // last state
        {
            return lastState;
        }

        public int GetState() // current state
        {
            return currentState;
        }

        public void SetStateWithIntermediateState(int newState, int intermediateState, bool forceSameState = false)
        {
            IsIntermediateState = true;
            StateAfterIntermediate = newState;
            SetState(intermediateState, forceSameState);

        }

        public void SetState(int newState, bool forceSameState)
        {
            if (canSetState(newState, forceSameState))
            {
                // There is a single pending slot, so a later request replaces an earlier one that
                // has not yet been applied.
                nextState = newState;
            }
        }

        public void SetState(int newState)
        {
            SetState(newState, false);
        }

        public void SetStateNow(int newState)
        {
            SetState(newState, false);
            // The old state's update callback runs once before the switch happens.
            Update();
        }

        public void SetNextStatePlanned()
        {
            // With no successor planned, this requests -1, which replaces any pending request with
            // none.
            SetState(GetNextStateForCurrentState());
        }

        public int GetNextStateForCurrentState()
        {
            if (nextStatesPlanner.ContainsKey(currentState))
            {
                return nextStatesPlanner[currentState];
            }
            else
            {
                return INVALID_STATE;
            }
        }

        public void SetNextPlannedStateFor(int originState, int nextState)
        {
            // Origins that were never registered are ignored.
            if (nextStatesPlanner.ContainsKey(originState))
            {
                nextStatesPlanner[originState] = nextState;
            }
        }


        public void Update()
        {
            if (this.currentState != INVALID_STATE)
            {
                states[currentState].OnUpdateState();
            }

            if (this.nextState != INVALID_STATE)
            {
                int nextStateRequested = nextState;
                // Cleared before the transition, so a SetState called from an exit or enter
                // callback stays pending for the following Update.
                this.nextState = INVALID_STATE;
                goToNextState(nextStateRequested);
            }
        }
    }
}
