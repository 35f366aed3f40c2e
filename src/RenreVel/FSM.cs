/*
 * Runs a state machine where each state is a pair of a start coroutine and a per-tick update
 * method. Go only records the requested pair. On the next tick chosen by updateType, FsmUpdate
 * stops the old start coroutine, starts the new one, resets timeInState and then calls the current
 * update. Subclasses supply the first pair through InitStart and InitUpdate, which Awake requests.
 */
using UnityEngine;
using System.Collections;
using System;

namespace RenreVel
{
    public abstract class FSM : MonoBehaviour
    {
        public enum UpdateType { Update, FixedUpdate, LateUpdate };

        [HideInInspector]
        public FSM.UpdateType updateType = UpdateType.Update;

        /// <summary>
        /// Infinity until the first transition, then the seconds since the last state change, added
        /// up from each tick's delta time.
        /// </summary>
        protected float timeInState = float.PositiveInfinity;

        private Func<IEnumerator> currentStateStart;
        private Action currentStateUpdate;
        private Func<IEnumerator> desiredStateStart;
        private Action desiredStateUpdate;

        protected void Awake()
        {
            Go(InitStart, InitUpdate);
        }

        private void FsmUpdate()
        {
            // Delegate equality compares method and target, so calling Go again with the current
            // pair does not restart the state.
            if (desiredStateStart != currentStateStart || desiredStateUpdate != currentStateUpdate)
            {
                if (currentStateStart != null)
                {
                    // Start coroutines are started and stopped by method name, so they must be
                    // methods of this component.
                    StopCoroutine(currentStateStart.Method.Name);
                }

                currentStateStart = desiredStateStart;
                currentStateUpdate = desiredStateUpdate;

                timeInState = 0;

                if (currentStateStart != null)
                {
                    StartCoroutine(currentStateStart.Method.Name);
                }
            }

            // Runs after the switch, so a new state's update already runs on the tick the state is
            // entered.
            if (currentStateUpdate != null)
            {
                currentStateUpdate();
            }

            timeInState += updateType == FSM.UpdateType.FixedUpdate ? Time.fixedDeltaTime : Time.deltaTime;
        }

        public void Update()
        {
            if (updateType == FSM.UpdateType.Update)
            {
                FsmUpdate();
            }
        }

        public void FixedUpdate()
        {
            if (updateType == FSM.UpdateType.FixedUpdate)
            {
                FsmUpdate();
            }
        }

        public void LateUpdate()
        {
            if (updateType == FSM.UpdateType.LateUpdate)
            {
                FsmUpdate();
            }
        }

        public void Go(Func<IEnumerator> newStateStart, Action newStateUpdate)
        {
            desiredStateStart = newStateStart;
            desiredStateUpdate = newStateUpdate;
        }

        /// <summary>
        /// Returns the requested state, which is not yet entered if Go was called after the last
        /// tick.
        /// </summary>
        public Func<IEnumerator> GetStateStart()
        {
            return desiredStateStart;
        }

        public Action GetStateUpdate()
        {
            return desiredStateUpdate;
        }

        protected abstract IEnumerator InitStart();
        protected abstract void InitUpdate();
    }
}
