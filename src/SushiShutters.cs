/*
 * Opens the restaurant shutters during the Regular day phase and closes them in Preparation,
 * Cleanup and Evening, animating and playing a sound on each phase change. A click is first
 * offered to the static Clicked handlers; unless one consumes it, the sushi clock is asked to skip
 * the phase.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Sushi
{
    public class SushiShutters : Clickable
    {
        private const string SHUTTERS_SOUND = "Sushi_SkipPhaseShutters";
        
        /// <summary>
        /// A handler returns true to consume the click. With several subscribers, only the last
        /// one's return value is seen.
        /// </summary>
        public delegate bool ConsumableClickEventHandler();

        public static event ConsumableClickEventHandler Clicked;
        
        private static readonly int OpenShuttersHash = Animator.StringToHash("OpenShutters");
        private static readonly int CloseShuttersHash = Animator.StringToHash("CloseShutters");

        [SerializeField] private Transform soundPosition;

        private SushiClockInteractable sushiClock;
        private Animator animator;

        protected virtual void Start()
        {
            Game.CurrentSushiGameService.SushiTime.CurrentPhaseChanged += SushiTimeOnCurrentPhaseChanged;
            sushiClock = Game.KitchenServices?.ObjectContainer?.GetObject<SushiClockInteractable>();
            animator = GetComponent<Animator>();
            DelayInitializingShuttersState();
        }

        /// <summary>
        /// The first state is applied without animation, and only once GameManager.DuringGame
        /// becomes true.
        /// </summary>
        private void DelayInitializingShuttersState()
        {
            Game.Coroutines.StartWaitForPredicate(() => GameManager.DuringGame, () =>
            {
                HandleShuttersState(Game.CurrentSushiGameService.SushiTime.CurrentPhase, false);
            });
        }
        
        protected virtual void OnDestroy()
        {
            Game.CurrentSushiGameService.SushiTime.CurrentPhaseChanged -= SushiTimeOnCurrentPhaseChanged;
        }
        
        protected virtual void Update()
        {
            sushiClock.TryShowSkipPhaseHint();
        }

        public override void OnLeftClick()
        {
            // Null when nobody subscribes, in which case the click falls through to skipping the
            // phase.
            bool? processResult = Clicked?.Invoke();

            if (processResult.HasValue && processResult.Value)
            {
                return;
            }
            
            sushiClock.TrySkipPhase();
        }
        
        private void SushiTimeOnCurrentPhaseChanged(SushiDayPhase previousPhase, SushiDayPhase currentPhase)
        {
            HandleShuttersState(currentPhase, true);
            MasterAudio.PlaySound3DAtTransformAndForget(SHUTTERS_SOUND, soundPosition);
        }

        private void HandleShuttersState(SushiDayPhase sushiDayPhase, bool animated)
        {
            switch (sushiDayPhase)
            {
                case SushiDayPhase.Regular:
                    ChangeShutterState(true, animated);
                    break;
                case SushiDayPhase.Preparation:
                case SushiDayPhase.Cleanup:
                case SushiDayPhase.Evening:
                    ChangeShutterState(false, animated);
                    break;
                default:
                    // Any other phase value is unsupported and throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ChangeShutterState(bool open, bool animated)
        {
            // Normalized time 0 plays the clip from the start, while 1 jumps straight to its final
            // pose for the unanimated case.
            animator.Play(open ? OpenShuttersHash : CloseShuttersHash, 0, animated ? 0f : 1f);
        }
    }
}
