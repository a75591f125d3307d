/*
 * The input a sequence prompt expects, as the minigame config asset holds it: a button press on
 * one action within an axis range, or a direction held on two axes for a time.
 */
using System;
using Rewired;
using UnityEngine;

namespace Sushi.Minigames
{
    [Serializable]
    public class InputSequenceInputData
    {
        public enum InputType
        {
            Button,
            Direction,
        }

        public enum InputAction
        {
            Unassigned,
            Axis1,
            Axis2,
        }

        [SerializeField] private InputType typeOfInput;
        [SerializeField] private ButtonData button = new ButtonData();
        [SerializeField] private DirectionData direction = new DirectionData();

        public InputType TypeOfInput => typeOfInput;
        public ButtonData Button => button;
        public DirectionData Direction => direction;

        [Serializable]
        public class ButtonData
        {
            [SerializeField] private InputAction action;
            [SerializeField] private AxisRange axisRange;

            public InputAction Action => action;
            public AxisRange AxisRange => axisRange;
        }

        [Serializable]
        public class DirectionData
        {
            [SerializeField] private InputAction horizontalAction;
            [SerializeField] private InputAction verticalAction;
            [SerializeField] private Vector2 inputDirection;
            [SerializeField] private float requiredTime;

            public InputAction HorizontalAction => horizontalAction;
            public InputAction VerticalAction => verticalAction;
            public Vector2 InputDirection => inputDirection;
            public float RequiredTime => requiredTime;
        }
    }
}
