/*
 * Runs one timed input sequence, checking the player's input against each prompt in
 * activation-time order. The constructor sorts the prompts. After Start, each Update call advances
 * the clock by the frame delta and settles at most the current prompt. A prompt succeeds if its
 * input is recognized within the margin of its activation time, and fails if the input comes too
 * early or the window passes. The success and fail counts together give the index of the next
 * prompt, and each outcome raises the matching event once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CS;

namespace Sushi.Minigames {
    public class InputSequenceMinigame {
        private readonly InputSequenceInputRecognizer inputSequenceInputRecognizer;
        /// <summary>
        /// Keeps the same element from being counted or announced twice.
        /// </summary>
        private readonly HashSet<InputSequenceElement> processedElements = new();

        public event Action<InputSequenceElement> SequenceElementSuccess;
        public event Action<InputSequenceElement> SequenceElementFail;

        public IReadOnlyList<InputSequenceElement> Sequence { get; }
        public float InputActivationTimeMargin { get; }
        public float CurrentTime { get; private set; }
        public bool IsRunning { get; private set; }
        public int SucceedElementCount { get; private set; }
        public int FailedElementCount { get; private set; }
        public int CurrentElementIndex => SucceedElementCount + FailedElementCount;

        public InputSequenceMinigame( IReadOnlyList<InputSequenceElement> sequence, float inputActivationTimeMargin, float directionAngleAccuracy ) {
            // OrderBy is stable, so prompts that share an activation time keep their given order.
            Sequence = sequence
               .OrderBy( x => x.ActivationTime )
               .ToArray();

            InputActivationTimeMargin = inputActivationTimeMargin;
            CurrentTime = 0.0f;

            inputSequenceInputRecognizer = new InputSequenceInputRecognizer( directionAngleAccuracy );
        }

        public void Start() {
            // IsRunning is never cleared, so an instance can be started only once.
            if ( IsRunning ) {
                throw new InvalidOperationException( "Can't call Start twice." );
            }

            IsRunning = true;
            CurrentTime = 0.0f;
        }

        public bool IsComplete() {
            return CurrentElementIndex >= Sequence.Count;
        }

        public bool IsProcessed( InputSequenceElement element ) {
            return processedElements.Contains( element );
        }

        public void Update( float deltaTime ) {
            if ( !IsRunning || CurrentElementIndex >= Sequence.Count ) {
                return;
            }

            CurrentTime += deltaTime;

            InputSequenceElement element = Sequence[ CurrentElementIndex ];
            // Example with a margin of 0.2: a prompt at 1.0 expires once the clock passes 1.2 and
            // fails without any input.
            if ( Expired( element.ActivationTime ) ) {
                ProcessElementFailed( element );
                return;
            }

            if ( inputSequenceInputRecognizer.TryRecognizeInput( element ) ) {
                // Expiry was ruled out above, so this only rejects early input: with a margin of
                // 0.2, a press at 0.7 fails a prompt at 1.0, while a press at 0.8 succeeds.
                if ( IsInCorrectTimeFrame( element.ActivationTime ) ) {
                    ProcessElementSuccess( element );
                    return;
                }

                ProcessElementFailed( element );
            }
        }
        
        private void ProcessElementSuccess( InputSequenceElement element ) {
            if ( processedElements.Add( element ) ) {
                SucceedElementCount++;
                SequenceElementSuccess?.Invoke( element );
            }
        }
        
        private void ProcessElementFailed( InputSequenceElement element ) {
            if ( processedElements.Add( element ) ) {
                FailedElementCount++;
                SequenceElementFail?.Invoke( element );
            }
        }

        private bool IsInCorrectTimeFrame( float activationTime ) {
            float minTime = CurrentTime - InputActivationTimeMargin;
            float maxTime = CurrentTime + InputActivationTimeMargin;

            return activationTime >= minTime && activationTime <= maxTime;
        }

        private bool Expired( float activationTime ) {
            float minTime = CurrentTime - InputActivationTimeMargin;
            return activationTime < minTime;
        }
    }
}
