/*
 * A guest in the restaurant: it walks straight towards its target each frame at its speed (a plain
 * form of navigation), turns to look at things, and runs its behaviour every frame between Init
 * and Deinit. Its clickable part tells when the pointer is on it.
 */
using System;
using UnityEngine;

namespace Sushi
{
    public interface ICustomerBehaviour
    {
        SushiCustomer Owner { get; }
        void Init(SushiCustomer customer);
        void Deinit();
        void UpdateBehaviour();
        SushiCustomer.AnimationState GetAnimationState();
        string GetReactionParamName();
        string GetDebugString();
    }

    public interface ISushiCustomersControllerSaveData
    {
    }

    public class SushiCustomerClickable : Clickable
    {
    }

    public class SushiCustomer : MonoBehaviour
    {
        public enum AnimationState
        {
            Invalid,
            Idle,
            Moving,
            SittingIdle,
            StandingUp,
            Reacting,
        }

        [SerializeField] private string prefabId;
        [SerializeField] private SushiCustomerClickable sushiCustomerClickable;

        private ICustomerBehaviour behaviour;
        private Vector3? moveTarget;
        private float stoppingDistance;
        private Action onArrived;

        public string PrefabId => prefabId;
        public float MovementSpeed { get; private set; }
        public SushiCustomerClickable SushiCustomerClickable => sushiCustomerClickable;
        public AnimationState CurrentAnimationState => behaviour?.GetAnimationState() ?? AnimationState.Invalid;

        /// <summary>
        /// The straight walk has no arrival of its own: a behaviour's walk ends at the final
        /// destination and its completion callback is that arrival, on which the controller disposes
        /// of the guest. So reachedFinalDestination is never called, which keeps a guest from being
        /// disposed of twice.
        /// </summary>
        public void Init(Vector3 position, Quaternion rotation, Transform parent, float speed, ICustomerBehaviour customerBehaviour,
            Action<SushiCustomer> reachedFinalDestination)
        {
            transform.SetParent(parent, true);
            transform.SetPositionAndRotation(position, rotation);
            MovementSpeed = speed;
            gameObject.SetActive(true);
            behaviour = customerBehaviour;
            behaviour.Init(this);
        }

        public void Deinit()
        {
            behaviour?.Deinit();
            behaviour = null;
            moveTarget = null;
            onArrived = null;
        }

        public void MoveTo(Vector3 target, Action arrived, float stopDistance)
        {
            moveTarget = target;
            onArrived = arrived;
            stoppingDistance = stopDistance;
        }

        public void RotateTowards(Transform target) => RotateTowardsImmediate(target);

        public void RotateTowardsImmediate(Transform target)
        {
            Vector3 direction = target.position - transform.position;
            direction.y = 0f;
            if (direction.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }
        }

        /// <summary>
        /// Sitting lasts while the behaviour shows a seated state.
        /// </summary>
        public bool IsInSittingAnimation() => CurrentAnimationState == AnimationState.SittingIdle;

        private void Update()
        {
            if (behaviour == null)
            {
                return;
            }

            if (moveTarget.HasValue)
            {
                Vector3 target = moveTarget.Value;
                transform.position = Vector3.MoveTowards(transform.position, target, MovementSpeed * Time.deltaTime);
                if (Vector3.Distance(transform.position, target) <= stoppingDistance)
                {
                    moveTarget = null;
                    Action arrived = onArrived;
                    onArrived = null;
                    arrived?.Invoke();
                }
            }

            behaviour?.UpdateBehaviour();
        }
    }

    public static class SushiCustomerHelpers
    {
        /// <summary>
        /// A dish scored at least half plays the positive feedback, a lower one the negative.
        /// </summary>
        public static void PlayDishFeedbackAudio(float score, Transform transform)
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(
                score >= 0.5f ? "Sushi_CustomerFeedbackPositive" : "Sushi_CustomerFeedbackNegative", transform);
        }
    }
}
