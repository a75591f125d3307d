/*
 * Recognizers of a prompt's input, polled once a frame. A single input is recognized in the frame
 * its action's button goes down within the axis range. A direction is recognized once the two axes
 * have pointed within the angle accuracy of the wanted direction for the required time; the held
 * time is kept between calls and restarts when the direction is lost.
 */
using Rewired;
using UnityEngine;

namespace Sushi.Minigames
{
    public interface IInputRecognizer
    {
        bool TryRecognize();
    }

    /// <summary>
    /// An action of Game.Input read within an axis range; one without an action never fires.
    /// </summary>
    public class InputActionWrapper
    {
        private readonly PlayerAction action;
        private readonly AxisRange axisRange;

        public InputActionWrapper()
        {
        }

        public InputActionWrapper(PlayerAction action, AxisRange axisRange)
        {
            this.action = action;
            this.axisRange = axisRange;
        }

        public bool GetButtonDown() => action != null && action.GetButtonDown(axisRange, true, string.Empty);

        public float GetAxis()
        {
            float value = action?.GetAxis() ?? 0f;
            return axisRange switch
            {
                AxisRange.Positive => Mathf.Max(value, 0f),
                AxisRange.Negative => Mathf.Min(value, 0f),
                _ => value,
            };
        }
    }

    public class SingleInputRecognizer : IInputRecognizer
    {
        private readonly InputActionWrapper action;

        public SingleInputRecognizer(InputActionWrapper action)
        {
            this.action = action;
        }

        public bool TryRecognize() => action.GetButtonDown();
    }

    public class DirectionInputRecognizer : IInputRecognizer
    {
        private readonly InputActionWrapper horizontal;
        private readonly InputActionWrapper vertical;
        private readonly Vector2 direction;
        private readonly float requiredTime;
        private readonly float angleAccuracy;
        private float heldTime;

        public DirectionInputRecognizer(InputActionWrapper horizontal, InputActionWrapper vertical, Vector2 direction,
            float requiredTime, float angleAccuracy)
        {
            this.horizontal = horizontal;
            this.vertical = vertical;
            this.direction = direction;
            this.requiredTime = requiredTime;
            this.angleAccuracy = angleAccuracy;
        }

        public bool TryRecognize()
        {
            var input = new Vector2(horizontal.GetAxis(), vertical.GetAxis());
            if (input.sqrMagnitude > 0f && Vector2.Angle(input, direction) <= angleAccuracy)
            {
                heldTime += Time.deltaTime;
            }
            else
            {
                heldTime = 0f;
            }

            return heldTime >= requiredTime;
        }
    }
}
