/*
 * Drives one special guest through a saved state machine: it walks to its checkout slot, waits
 * there until the player accepts or declines the pending order, waits for the dish, reacts, then
 * walks to its final destination. All progress, meaning state, timers, order id and serve result,
 * lives in the shared SpecialCustomerBehaviourData, so Init can resume a loaded guest from any
 * valid state. UpdateBehaviour must run every frame between Init and Deinit; it counts timers
 * down, reads input and polls the order state. Global order expiry and decline events, and items
 * registering at the slot's spawn points, feed into the same transitions.
 */
using System;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using LanleTix;
using Object = UnityEngine.Object;

namespace Sushi
{
	public class SpecialCustomerBehaviour : ICustomerBehaviour
	{
		private const           string                                     CUSTOMER_ARRIVED_SOUND = "Sushi_CustomerArrived";
		public const            float                                      LOOK_ANGLE_EPSILON     = 20.0f;
		private readonly        Configuration.SushiCustomersConfiguration config;
		private readonly        SpecialCustomerBehaviourData               data;
		/// <summary>
		/// Static, so it is raised for every instance whenever the player accepts a special guest's
		/// order.
		/// </summary>
		public static event Action SpecialCustomerClicked;
		
		public SushiCustomer Owner { get; private set; }

		public SpecialCustomerBehaviourData.State CurrentState
		{
			get => data.currentState;
			private set => data.currentState = value;
		}

		public int AssignedOrderUniqueId => data.assignedOrderUniqueId;

		[CanBeNull]
		public OrderDishServeResult DishServeResult => data.dishServeResult;
		public event Action<SpecialCustomerBehaviourData.State> StateChanged;
		/// <summary>
		/// Hover state from the previous frame, which lets a click count if the guest was hovered
		/// either last frame or this one.
		/// </summary>
		private bool wasHovered;

		/// <summary>
		/// Cleared after its first call, so the owner's completion callback runs at most once.
		/// </summary>
		private Action onBehaviourCompleted;

		private static bool AreOrdersTimeLimited => Game.CurrentSushiGameService.SushiTime.TimeLimitEnabled;

		public SpecialCustomerBehaviour(SpecialCustomerBehaviourData behaviourData, Action onComplete)
		{
			data                 = behaviourData;
			onBehaviourCompleted = onComplete;
			config               = Game.Configurations.Sushi.Customers;
		}

		/// <summary>
		/// Events are hooked and movement is resumed from the saved state before the slot is marked
		/// as occupied by this owner; Deinit undoes each of these steps.
		/// </summary>
		public void Init(SushiCustomer customer)
		{
			Owner = customer;

			Game.CurrentSushiGameService.Orders.OrderExpired  += OnOrderExpired;
			Game.CurrentSushiGameService.Orders.OrderDeclined += OnOrderDeclined;

			foreach (var spawnPoint in data.targetCheckoutSlot.SlotSpawnPoints)
			{
				spawnPoint.MovableRegistered += SpawnPointOnMovableRegistered;
			}

			HandleStateInitialization();

			data.targetCheckoutSlot.SetOccupied(Owner, true);
		}

		/// <summary>
		/// Removes an order that is still open, unhooks the order events and stops any pending
		/// standing-up wait before the slot is released.
		/// </summary>
		public void Deinit()
		{
			CleanupOrderIfApplicable();

			wasHovered = false;

			Game.CurrentSushiGameService.Orders.OrderExpired  -= OnOrderExpired;
			Game.CurrentSushiGameService.Orders.OrderDeclined -= OnOrderDeclined;

			Game.Coroutines.StopAndClearCoroutine(ref waitingForEndSittingAnimationRoutine);

			if (data.targetCheckoutSlot != null)
			{
				foreach (var spawnPoint in data.targetCheckoutSlot.SlotSpawnPoints)
				{
					spawnPoint.MovableRegistered -= SpawnPointOnMovableRegistered;
				}

				data.targetCheckoutSlot.SetOccupied(Owner, false);
			}
		}

		private void OnOrderExpired(int id)
		{
			PlayNegativeFeedbackSoundIfApplicable(id);
		}

		private void OnOrderDeclined(int id)
		{
			PlayNegativeFeedbackSoundIfApplicable(id);
		}

		/// <summary>
		/// Expiry and decline events arrive for every order, so only the event carrying this
		/// guest's order id plays the negative sound at the guest.
		/// </summary>
		private void PlayNegativeFeedbackSoundIfApplicable(int id)
		{
			if (id == data.assignedOrderUniqueId)
			{
				MasterAudio.PlaySound3DAtTransformAndForget("Sushi_CustomerFeedbackNegative", Owner.transform);
			}
		}

		/// <summary>
		/// An order still Active or Pending when the guest goes away is logged and removed so it
		/// does not outlive the guest; finished, declined or unknown orders are left alone.
		/// </summary>
		private void CleanupOrderIfApplicable()
		{
			var orders = Game.CurrentSushiGameService.Orders;
			if (orders.TryGetOrderState(data.assignedOrderUniqueId, out var state))
			{
				if (state is SushiOrderState.Active or SushiOrderState.Pending)
				{
					UnityEngine.Debug.LogError($"Cleaning up ill-formed special customer (state={state})");
					orders.RemoveOrder(data.assignedOrderUniqueId);
				}
			}
		}

		/// <summary>
		/// Restarts the walk for the two travelling states and the stand-up wait for Leaving; the
		/// other valid states are picked up by UpdateStateMachine on the next frame, and Invalid or
		/// unknown values throw.
		/// </summary>
		private void HandleStateInitialization()
		{
			switch (CurrentState)
			{
				case SpecialCustomerBehaviourData.State.ApproachingCheckout:
					// Clicks stay off while walking and are turned back on in OnReachedCheckout.
					Owner.SushiCustomerClickable.enabled = false;
					Owner.MoveTo(data.targetCheckoutSlot.NavMeshAgentTarget.position, OnReachedCheckout, 0.05F);
					break;
				case SpecialCustomerBehaviourData.State.HeadingToFinalDestination:
					OnStateChangedToMoveToFinalDestination();
					break;
				case SpecialCustomerBehaviourData.State.Invalid: throw new ArgumentOutOfRangeException();
				case SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance:
				case SpecialCustomerBehaviourData.State.WaitingForOrder:
				case SpecialCustomerBehaviourData.State.Done:
				case SpecialCustomerBehaviourData.State.ReactingToOrder:
					break;
				case SpecialCustomerBehaviourData.State.Leaving:
					TriggerStandingUp();
					break;
				default:                                               throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// On arrival the guest becomes clickable and faces the slot's look target, and its order
		/// becomes pending so the player can accept or decline it.
		/// </summary>
		private void OnReachedCheckout()
		{
			Owner.SushiCustomerClickable.enabled = true;
			Owner.RotateTowards(data.targetCheckoutSlot.LookAtTarget);
			data.SetOrderPending();
			ChangeState(SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance);
			MasterAudio.PlaySound3DAtTransformAndForget(CUSTOMER_ARRIVED_SOUND, data.targetCheckoutSlot.transform);
		}

		/// <summary>
		/// Only the cleanup phase is expected here. A guest still walking in leaves at once, a
		/// waiting guest declines its order and stands up, and guests already reacting or leaving
		/// carry on.
		/// </summary>
		public void OnCurrentDayPhaseChanged(SushiDayPhase newPhase)
		{
			Utils.Assert(newPhase == SushiDayPhase.Cleanup);
			switch (CurrentState)
			{
				case SpecialCustomerBehaviourData.State.ApproachingCheckout:
					TriggerMoveToFinalDestination();
					break;
				case SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance:
				case SpecialCustomerBehaviourData.State.WaitingForOrder:
					Utils.Assert(data.GetOrderState() == SushiOrderState.Active || data.GetOrderState() == SushiOrderState.Pending);
					data.DeclineOrder();
					TriggerStandingUp();
					break;
				case SpecialCustomerBehaviourData.State.Invalid: throw new ArgumentOutOfRangeException();
				case SpecialCustomerBehaviourData.State.HeadingToFinalDestination:
				case SpecialCustomerBehaviourData.State.Done:
				case SpecialCustomerBehaviourData.State.ReactingToOrder:
				case SpecialCustomerBehaviourData.State.Leaving:
					break;
				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Both walking states show Moving; awaiting acceptance and Done show Idle, and the guest
		/// sits only while waiting for its dish.
		/// </summary>
		public SushiCustomer.AnimationState GetAnimationState()
		{
			switch (CurrentState)
			{
				case SpecialCustomerBehaviourData.State.Invalid:        return SushiCustomer.AnimationState.Invalid;
				case SpecialCustomerBehaviourData.State.ApproachingCheckout:

				case SpecialCustomerBehaviourData.State.HeadingToFinalDestination: return SushiCustomer.AnimationState.Moving;
				case SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance:
				case SpecialCustomerBehaviourData.State.Done:                      return SushiCustomer.AnimationState.Idle;
				case SpecialCustomerBehaviourData.State.WaitingForOrder:           return SushiCustomer.AnimationState.SittingIdle;
				case SpecialCustomerBehaviourData.State.Leaving:                   return SushiCustomer.AnimationState.StandingUp;
				case SpecialCustomerBehaviourData.State.ReactingToOrder:           return SushiCustomer.AnimationState.Reacting;
				default:                                                           return SushiCustomer.AnimationState.Invalid;
			}
		}

		public string GetReactionParamName() { return string.Empty; }

		public void UpdateBehaviour() { UpdateStateMachine(); }

		/// <summary>
		/// One step per frame. Both waiting states also snap the guest back onto the slot and turn
		/// it to the look target. HeadingToFinalDestination counts the watchdog down so the guest
		/// completes even if it never arrives, and ReactingToOrder counts the reaction time down
		/// before sending the guest off.
		/// </summary>
		private void UpdateStateMachine()
		{
			switch (CurrentState)
			{
				case SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance:
					ProcessWaitingForOrderAcceptance();
					EnsurePosition();
					EnsureRotation();
					break;
				case SpecialCustomerBehaviourData.State.WaitingForOrder:
					ProcessWaitingForOrder();
					EnsurePosition();
					EnsureRotation();
					break;
				case SpecialCustomerBehaviourData.State.HeadingToFinalDestination:
					data.watchdogTimer -= UnityEngine.Time.deltaTime;
					if (data.watchdogTimer <= .0F)
					{
						CompleteBehaviour();
					}

					break;
				case SpecialCustomerBehaviourData.State.ReactingToOrder:
					data.reactToOrderTimer -= UnityEngine.Time.deltaTime;

					if (data.reactToOrderTimer <= .0f)
					{
						TriggerMoveToFinalDestination();
					}

					break;
				case SpecialCustomerBehaviourData.State.Invalid: throw new ArgumentOutOfRangeException();
				case SpecialCustomerBehaviourData.State.ApproachingCheckout:
				case SpecialCustomerBehaviourData.State.Done:
				case SpecialCustomerBehaviourData.State.Leaving:
					break;
				default: throw new ArgumentOutOfRangeException();
			}

			// Stored after processing so the next frame's acceptance check sees this frame's
			// hover.
			wasHovered = Owner.SushiCustomerClickable.IsHovered;
		}

		/// <summary>
		/// Only the horizontal offset counts, compared squared. Past 0.05 units, for example an
		/// offset of 0.06 giving 0.0036, the guest is put back on the target's x and z, keeps its
		/// own height and an error is logged.
		/// </summary>
		private void EnsurePosition()
		{
			var targetPos  = data.targetCheckoutSlot.NavMeshAgentTarget.position;
			var currentPos = Owner.transform.position;
			targetPos.y  = 0f;
			currentPos.y = 0f;
			if ((targetPos - currentPos).sqrMagnitude > 0.05f * 0.05f)
			{
				Owner.transform.position = new UnityEngine.Vector3(targetPos.x, Owner.transform.position.y, targetPos.z);
				UnityEngine.Debug.LogError(
					$"Special NPC had to be teleported because it was too far from the checkout! " +
					$"behaviour state: {data.currentState}");
			}
		}

		private void EnsureRotation() { Owner.RotateTowardsImmediate(data.targetCheckoutSlot.LookAtTarget); }

		private UnityEngine.Coroutine waitingForEndSittingAnimationRoutine = null;

		/// <summary>
		/// Runs once the sitting animation has ended: it clears the coroutine handle, switches to
		/// HeadingToFinalDestination and starts the walk.
		/// </summary>
		private void HandleCustomerLeaving()
		{
			Game.Coroutines.StopAndClearCoroutine(ref waitingForEndSittingAnimationRoutine);
			ChangeState(SpecialCustomerBehaviourData.State.HeadingToFinalDestination);
			OnStateChangedToMoveToFinalDestination();
		}

		/// <summary>
		/// Input counts only while the order is pending, the phone UI is closed and the guest was
		/// hovered this frame or the previous one, and accept wins if both buttons go down
		/// together. The local orderState is updated after a press so the transition happens in the
		/// same frame. An order that is Active for any reason moves the guest to WaitingForOrder
		/// and tries to collect a dish already at the slot, and a declined order makes it stand up.
		/// </summary>
		private void ProcessWaitingForOrderAcceptance()
		{
			var orderState = data.GetOrderState();
			if (orderState == SushiOrderState.Pending)
			{
				if (Baking.GUI.PhoneUI.PhoneController.Me.Active)
				{
					return;
				}

				if (!wasHovered && !Owner.SushiCustomerClickable.IsHovered)
				{
					return;
				}

				bool acceptPressed = Game.Input.LeftClick .GetButtonDown(joystickInput: true, config.AcceptActionHintLocKey);
				bool declinePressed = Game.Input.SortPrevious.GetButtonDown(joystickInput: true, config.DeclineActionHintLocKey);
				if (acceptPressed)
				{
					data.AcceptOrder();
					orderState = SushiOrderState.Active;

					SpecialCustomerClicked?.Invoke();
				} else if (declinePressed)
				{
					data.DeclineOrder();
					orderState = SushiOrderState.Declined;
				}
				
			}

			if (orderState == SushiOrderState.Active)
			{
				ChangeState(SpecialCustomerBehaviourData.State.WaitingForOrder);
				TryCollectOrder();
			}

			if (orderState == SushiOrderState.Declined)
			{
				TriggerStandingUp();
			}
		}

		private void DismissIfApplicable()
		{
			if (data.currentState == SpecialCustomerBehaviourData.State.WaitingForOrder ||
			    data.currentState == SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance)
			{
				Utils.Assert(data.GetOrderState() == SushiOrderState.Active || data.GetOrderState() == SushiOrderState.Pending);
				data.DeclineOrder();
				TriggerStandingUp();
			}
		}

		/// <summary>
		/// Any state other than Active, such as an expired or declined order, makes the guest stand
		/// up and leave without a dish.
		/// </summary>
		private void ProcessWaitingForOrder()
		{
			var orderState = data.GetOrderState();
			if (orderState == SushiOrderState.Active)
			{
				TryCollectOrder();
			} else
			{
				TriggerStandingUp();
			}
		}

		/// <summary>
		/// The serve result is written straight into the saved data. On success the feedback sound
		/// is chosen from the dish score and the guest starts reacting. On failure nothing changes,
		/// and the next frame or a new item at the slot tries again.
		/// </summary>
		private void TryCollectOrder()
		{
			bool orderCollectionSucceded = SushiDishServeMethods.TryServeOrderDish(
				AssignedOrderUniqueId,
				data.targetCheckoutSlot,
				out data.dishServeResult);
			if (orderCollectionSucceded)
			{
				SushiCustomerHelpers.PlayDishFeedbackAudio(data.dishServeResult.DishEvaluationData.Score, Owner.transform);
				ChangeState(SpecialCustomerBehaviourData.State.ReactingToOrder);
			}
		}

		private void TriggerMoveToFinalDestination()
		{
			ChangeState(SpecialCustomerBehaviourData.State.HeadingToFinalDestination);
			OnStateChangedToMoveToFinalDestination();
		}

		/// <summary>
		/// Leaving shows the stand-up animation. The coroutine waits, with no extra delay, until
		/// the owner is out of its sitting animation and then calls HandleCustomerLeaving. A handle
		/// that is still set here is logged and stopped first, so only one wait runs.
		/// </summary>
		private void TriggerStandingUp()
		{
			if (waitingForEndSittingAnimationRoutine != null)
			{
				UnityEngine.Debug.LogError("\"waitingForEndSittingAnimationRoutine\" should be null when \"TriggerStandingUp\" is called!");
				Game.Coroutines.StopAndClearCoroutine(ref waitingForEndSittingAnimationRoutine);
			}
			ChangeState(SpecialCustomerBehaviourData.State.Leaving);
			waitingForEndSittingAnimationRoutine = Game.Coroutines.StartWaitForPredicate(() => !Owner.IsInSittingAnimation(), HandleCustomerLeaving, 0f);
		}

		/// <summary>
		/// Every walk to the final destination restarts the watchdog from config, and either
		/// arrival or the watchdog reaching zero calls CompleteBehaviour.
		/// </summary>
		private void OnStateChangedToMoveToFinalDestination()
		{
			data.watchdogTimer = config.WatchdogTimer;
			Owner.MoveTo(data.finalDestination, CompleteBehaviour, 5.0F);
		}

		/// <summary>
		/// Done is terminal, so a second completion throws.
		/// </summary>
		private void CompleteBehaviour()
		{
			if (data.currentState == SpecialCustomerBehaviourData.State.Done)
			{
				throw new InvalidOperationException("Cannot complete behaviour when it's done");
			}

			ChangeState(SpecialCustomerBehaviourData.State.Done);
			onBehaviourCompleted?.Invoke();
			onBehaviourCompleted = null;
		}

		/// <summary>
		/// All transitions go through here, so StateChanged listeners see every one of them.
		/// </summary>
		private void ChangeState(SpecialCustomerBehaviourData.State newState)
		{
			CurrentState = newState;
			StateChanged?.Invoke(newState);
		}

		/// <summary>
		/// A registration at any of the slot's spawn points triggers an immediate collect attempt,
		/// but only while the guest is waiting for its order.
		/// </summary>
		private void SpawnPointOnMovableRegistered(IMovable movable)
		{
			if (CurrentState != SpecialCustomerBehaviourData.State.WaitingForOrder)
			{
				return;
			}

			TryCollectOrder();
		}

		public string GetDebugString()
		{
			return CurrentState.ToString();
		}
	}

}
