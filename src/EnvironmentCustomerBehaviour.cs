/*
 * A passer-by: it walks the points of its chain from the saved progress index, then to its final
 * destination, and calls back when done. Its progress lives in the data, which the controller
 * saves, so a loaded passer-by goes on from where it was.
 */
using System;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Plain serializable state that the behaviour changes in place, so whoever saves it always
    /// sees the current progress.
    /// </summary>
    [Serializable]
    public class EnvironmentCustomerBehaviourData
    {
        public enum State
        {
            JustSpawned,
            WalkingChain,
            HeadingToFinalDestination,
            Done,
        }

        public State state;
        public Vector3 finalDestination;
        public string pointOfInterests;
        /// <summary>
        /// Index of the next chain point to walk to, raised after each arrival. With a 3-point
        /// chain, a value of 3 means the chain is done.
        /// </summary>
        public int chainProgressIndex;
    }

    public class EnvironmentCustomerBehaviour : ICustomerBehaviour
    {
        private const float STOPPING_DISTANCE = 0.1f;

        private readonly EnvironmentCustomerBehaviourData data;
        private readonly SushiCustomersProvider.PointsOfInterestsChain chain;
        private Action<EnvironmentCustomerBehaviour> onCompleted;

        public EnvironmentCustomerBehaviour(EnvironmentCustomerBehaviourData data, Action<EnvironmentCustomerBehaviour> onCompleted,
            SushiCustomersProvider.PointsOfInterestsChain chain)
        {
            this.data = data;
            this.onCompleted = onCompleted;
            this.chain = chain;
        }

        public SushiCustomer Owner { get; private set; }

        /// <summary>
        /// Walking starts immediately from the saved index. A passer-by loaded at index 2 of a
        /// 3-point chain walks to the last point and then to its final destination.
        /// </summary>
        public void Init(SushiCustomer customer)
        {
            Owner = customer;
            WalkOn();
        }

        /// <summary>
        /// The chain is freed when the passer-by goes, however it goes.
        /// </summary>
        public void Deinit()
        {
            chain.IsOccupied = false;
        }

        public void OnCurrentDayPhaseChanged(SushiDayPhase newPhase)
        {
        }

        public void UpdateBehaviour()
        {
        }

        /// <summary>
        /// Reports Idle only once Done; every other state, including JustSpawned, reports Moving.
        /// </summary>
        public SushiCustomer.AnimationState GetAnimationState()
        {
            return data.state == EnvironmentCustomerBehaviourData.State.Done
                ? SushiCustomer.AnimationState.Idle
                : SushiCustomer.AnimationState.Moving;
        }

        public string GetReactionParamName() => string.Empty;

        public string GetDebugString() => data.state.ToString();

        /// <summary>
        /// Continues through MoveTo callbacks: each arrival raises the index and calls WalkOn again
        /// until the index reaches Points.Count. It then heads for finalDestination with Complete
        /// as the callback. An empty chain goes straight to the final destination.
        /// </summary>
        private void WalkOn()
        {
            if (data.chainProgressIndex < chain.Points.Count)
            {
                data.state = EnvironmentCustomerBehaviourData.State.WalkingChain;
                Owner.MoveTo(chain.Points[data.chainProgressIndex].position, () =>
                {
                    data.chainProgressIndex++;
                    WalkOn();
                }, STOPPING_DISTANCE);
                return;
            }

            data.state = EnvironmentCustomerBehaviourData.State.HeadingToFinalDestination;
            Owner.MoveTo(data.finalDestination, Complete, STOPPING_DISTANCE);
        }

        /// <summary>
        /// onCompleted is cleared before it is invoked, so the callback runs at most once even if
        /// Complete is reached again.
        /// </summary>
        private void Complete()
        {
            data.state = EnvironmentCustomerBehaviourData.State.Done;
            Action<EnvironmentCustomerBehaviour> completed = onCompleted;
            onCompleted = null;
            completed?.Invoke(this);
        }
    }
}
