/*
 * The input-sequence minigame run from its config data, driven each frame with the input a player
 * gives on the minigame axes, and its error paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Sushi.Example;
using Sushi.Minigames;
using UnityEngine;
using Xunit;

namespace Sushi.Tests
{
    public class InputSequenceMinigameTests : KitchenTest
    {
        /// <summary>
        /// Holds the success and fail events in order, each as the word plus the element's
        /// activation time. xUnit creates a new instance for each test, so every test starts with
        /// an empty list.
        /// </summary>
        private readonly List<string> events = new List<string>();

        [Fact]
        public void ASequenceFromTheConfigCountsASuccessAnEarlyPressAndAnExpiry()
        {
            Kitchen kitchen = Play(out InputSequenceMinigame minigame);

            // A press at about 0.95 s answers the element at 1 s: a success. A press about 0.3 s
            // later is too early for the element at 2 s: a fail. The element at 3 s then expires
            // unanswered.
            kitchen.StepSeconds(0.95f);
            Tap(kitchen, "MinigameAxis1", 1f);
            kitchen.StepSeconds(0.3f);
            Tap(kitchen, "MinigameAxis2", -1f);
            kitchen.StepSeconds(2.5f);

            Assert.Equal(new[] { "success 1", "fail 2", "fail 3" }, events);
            Assert.Equal((1, 2), (minigame.SucceedElementCount, minigame.FailedElementCount));
            Assert.True(minigame.IsComplete());
        }

        [Fact]
        public void ADirectionCountsOnlyWhenHeldWithinTheAngleForTheRequiredTime()
        {
            Kitchen kitchen = Play(out _);
            Tap(kitchen, "MinigameAxis1", 1f);
            Tap(kitchen, "MinigameAxis2", -1f);

            // A diagonal held for 2 s counts nothing, and neither does an upward hold of 0.3 s cut
            // off by a release. Only the unbroken 0.7 s upward hold afterwards succeeds on element
            // 3.
            Hold(kitchen, 1f, 1f, 2f);
            Hold(kitchen, 0f, 1f, 0.3f);
            Hold(kitchen, 0f, 0f, 0.1f);
            Assert.Equal(new[] { "fail 1", "fail 2" }, events);
            Hold(kitchen, 0f, 1f, 0.7f);

            Assert.Equal(new[] { "fail 1", "fail 2", "success 3" }, events);
        }

        [Fact]
        public void AnUnknownInputTypeThrowsAndStartingTwiceThrows()
        {
            // Input type 2 is rejected with InvalidEnumArgumentException on the first 0.1 s
            // update, before the element's activation time of 1. The margin of 0.2 and the angle
            // of 30 are passed in directly.
            var minigame = new InputSequenceMinigame(
                LoadConfig("{\"sequence\":[{\"activationTime\":1,\"inputData\":{\"typeOfInput\":2}}]}").Sequence, 0.2f, 30f);
            minigame.Start();

            Assert.Throws<InvalidOperationException>(minigame.Start);
            Assert.Throws<InvalidEnumArgumentException>(() => minigame.Update(0.1f));
        }

        private static InputSequenceMinigameConfig LoadConfig(string json)
        {
            // JsonUtility cannot construct a ScriptableObject from JSON, so an instance is created
            // first and then filled with FromJsonOverwrite.
            var config = ScriptableObject.CreateInstance<InputSequenceMinigameConfig>();
            JsonUtility.FromJsonOverwrite(json, config);
            return config;
        }

        /// <summary>
        /// The started kitchen with the data's minigame started and updated every frame.
        /// </summary>
        private Kitchen Play(out InputSequenceMinigame minigame)
        {
            Kitchen kitchen = StartKitchen();
            // The sequence and its margin and angle come from the JSON file in the Data folder
            // beside the test binaries.
            var config = LoadConfig(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "InputSequenceMinigameConfig.json")));
            var game = new InputSequenceMinigame(config.Sequence, config.InputActivationTimeMargin, config.DirectionInputAngleAccuracy);
            // The handlers are attached before Start so no event is missed.
            game.SequenceElementSuccess += x => events.Add($"success {x.ActivationTime}");
            game.SequenceElementFail += x => events.Add($"fail {x.ActivationTime}");
            game.Start();
            Game.Coroutines.StartCoroutine(Run(game));
            minigame = game;
            return kitchen;
        }

        private static IEnumerator Run(InputSequenceMinigame minigame)
        {
            while (!minigame.IsComplete())
            {
                // Yielding first means each Update gets the deltaTime of one kitchen frame. The
                // loop ends once the minigame is complete, so no update follows completion.
                yield return null;
                minigame.Update(Time.deltaTime);
            }
        }

        private static void Tap(Kitchen kitchen, string axis, float value)
        {
            // The axis is set for one step and then reset to zero for another, which makes a
            // single press.
            Kitchen.Device.SetAxis(axis, value);
            kitchen.Step();
            Kitchen.Device.SetAxis(axis, 0f);
            kitchen.Step();
        }

        private static void Hold(Kitchen kitchen, float horizontal, float vertical, float seconds)
        {
            // Both axes are set as one direction and kept for the given seconds of kitchen steps.
            // They stay set until something else changes them.
            Kitchen.Device.SetAxis("MinigameAxis1", horizontal);
            Kitchen.Device.SetAxis("MinigameAxis2", vertical);
            kitchen.StepSeconds(seconds);
        }
    }
}
