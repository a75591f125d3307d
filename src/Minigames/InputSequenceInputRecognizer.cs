/*
 * Turns a sequence element's configured input into a recognizer that polls the minigame axes.
 * TryRecognizeInput looks up a recognizer cached for each element and builds it on first use from
 * the element's input type. A button becomes a single-input recognizer over one action and its
 * axis range. A direction becomes a recognizer over a horizontal and a vertical action, plus the
 * target direction, the required time and the shared angle accuracy. The cache keys on the element
 * object and is never cleared, so the same recognizer serves an element on every frame and any
 * state it keeps carries over between calls.
 */
using Rewired;
using Sushi.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Sushi.Minigames {
    public class InputSequenceInputRecognizer {
        /// <summary>
        /// Tolerance passed unchanged to every direction recognizer this instance builds.
        /// </summary>
        private readonly float directionAngleAccuracy;
        private readonly Dictionary<InputSequenceElement, IInputRecognizer> inputRecognizers = new();

        public InputSequenceInputRecognizer( float directionAngleAccuracy ) {
            this.directionAngleAccuracy = directionAngleAccuracy;
        }

        public bool TryRecognizeInput( InputSequenceElement element ) {
            return GetOrCreateRecognizer( element ).TryRecognize();
        }

        private IInputRecognizer GetOrCreateRecognizer( InputSequenceElement element ) {
            if ( !inputRecognizers.TryGetValue( element, out IInputRecognizer inputRecognizer ) ) {
                inputRecognizer = CreateRecognizer( element );
                inputRecognizers.Add( element, inputRecognizer );
            }

            return inputRecognizer;
        }

        /// <summary>
        /// Input types other than Button and Direction throw InvalidEnumArgumentException on the
        /// first frame the element is polled, since that is when its recognizer is built.
        /// </summary>
        private IInputRecognizer CreateRecognizer( InputSequenceElement inputToRecognize ) {
            InputSequenceInputData data = inputToRecognize.InputData;
            return data.TypeOfInput switch {
                InputSequenceInputData.InputType.Button => CreateSingleRecognizer( data ),
                InputSequenceInputData.InputType.Direction => CreateDirectionRecognizer( data ),
                _ => throw new InvalidEnumArgumentException()
            };
        }

        private SingleInputRecognizer CreateSingleRecognizer( InputSequenceInputData data ) {
            return new SingleInputRecognizer( CreateInputActionWrapper( data.Button.Action, data.Button.AxisRange ) );
        }

        private DirectionInputRecognizer CreateDirectionRecognizer( InputSequenceInputData data ) {
            return new DirectionInputRecognizer(
                CreateInputActionWrapper( data.Direction.HorizontalAction, AxisRange.Full ), // Full, since we'll read negative values, if needed 
                CreateInputActionWrapper( data.Direction.VerticalAction, AxisRange.Full ), // Full, since we'll read negative values, if needed 
                data.Direction.InputDirection,
                data.Direction.RequiredTime,
                directionAngleAccuracy );
        }

        /// <summary>
        /// Axis1 and Axis2 map to the two minigame actions of the game input, and Unassigned yields
        /// a wrapper built with no action.
        /// </summary>
        private InputActionWrapper CreateInputActionWrapper( InputSequenceInputData.InputAction inputAction, AxisRange axisRange ) {
            return inputAction switch {
                InputSequenceInputData.InputAction.Axis1 => new InputActionWrapper( Game.Input.MinigameAxis1, axisRange ),
                InputSequenceInputData.InputAction.Axis2 => new InputActionWrapper( Game.Input.MinigameAxis2, axisRange ),
                InputSequenceInputData.InputAction.Unassigned => new InputActionWrapper(),
                _ => throw new InvalidEnumArgumentException()
            };
        }
    }
}
