/*
 * Game.Input: the player's input actions read from the Rewired stand-in's first player, the
 * pointer position from its mouse, and whether a gamepad was used last. An action can show its
 * input hint; a hint counts as shown for the frame in which it was asked for.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace Sushi
{
    public class GameInput
    {
        private readonly Dictionary<string, int> hintFrames = new Dictionary<string, int>();

        public GameInput()
        {
            LeftClick = new PlayerAction(this, "LeftClick");
            RightClick = new PlayerAction(this, "RightClick");
            SpecialAction = new PlayerAction(this, "SpecialAction");
            SortPrevious = new PlayerAction(this, "SortPrevious");
            UIAccept = new PlayerAction(this, "UIAccept");
            UITabs = new PlayerAction(this, "UITabs");
            MinigameAxis1 = new PlayerAction(this, "MinigameAxis1");
            MinigameAxis2 = new PlayerAction(this, "MinigameAxis2");
            ReInput.controllers.LastActiveControllerChanged += type => OnControllerChanged?.Invoke(type);
        }

        public event Action<ControllerType> OnControllerChanged;

        public PlayerAction LeftClick { get; }
        public PlayerAction RightClick { get; }
        public PlayerAction SpecialAction { get; }
        public PlayerAction SortPrevious { get; }
        public PlayerAction UIAccept { get; }
        public PlayerAction UITabs { get; }
        public PlayerAction MinigameAxis1 { get; }
        public PlayerAction MinigameAxis2 { get; }

        public bool JoystickControl => ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick;
        public Vector3 PointerPosition => ReInput.controllers.Mouse.screenPosition;
        public Rewired.Player Device => ReInput.players.GetPlayer(0);

        public bool IsHintShown(string locId) => hintFrames.TryGetValue(locId, out int frame) && frame == Time.frameCount;

        internal void ShowHint(string locId)
        {
            if (!string.IsNullOrEmpty(locId))
            {
                hintFrames[locId] = Time.frameCount;
            }
        }
    }

    /// <summary>
    /// One input action; the axis range picks the positive or negative half of an axis action.
    /// </summary>
    public class PlayerAction
    {
        private readonly GameInput input;

        public PlayerAction(GameInput input, string name)
        {
            this.input = input;
            Name = name;
        }

        public string Name { get; }

        public float GetAxis() => input.Device.GetAxis(Name);

        public bool GetButton(AxisRange axisRange = AxisRange.Positive)
        {
            return axisRange == AxisRange.Negative ? input.Device.GetNegativeButton(Name) : input.Device.GetButton(Name);
        }

        public bool GetButtonDown(bool joystickInput, string hintLocId) => GetButtonDown(AxisRange.Positive, joystickInput, hintLocId);

        /// <summary>
        /// Shows the hint, if one is given, and tells whether the action went down this frame.
        /// </summary>
        public bool GetButtonDown(AxisRange axisRange, bool joystickInput, string hintLocId)
        {
            ShowUIHint(axisRange, hintLocId);
            return axisRange switch
            {
                AxisRange.Negative => input.Device.GetNegativeButtonDown(Name),
                AxisRange.Positive => input.Device.GetButtonDown(Name),
                _ => input.Device.GetButtonDown(Name) || input.Device.GetNegativeButtonDown(Name),
            };
        }

        public void ShowUIHint(string hintLocId) => ShowUIHint(AxisRange.Full, hintLocId);

        public void ShowUIHint(AxisRange axisRange, string hintLocId) => input.ShowHint(hintLocId);
    }
}
