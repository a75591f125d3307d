/*
 * The day's phases in the example's kitchen: the clock runs a whole day, the shutters follow the
 * phase, and a click on the shutters or the clock skips the phase unless a Clicked handler
 * consumes it.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Sushi.Example;
using UnityEngine;
using Xunit;

namespace Sushi.Tests
{
    /// <summary>
    /// Runs the example kitchen's day clock and checks the phase changes, the DayEnded count and
    /// the shutter animator's state against the time that has passed. The first test steps through
    /// a whole day and then starts the next one. The second checks that clicks on the shutters or
    /// the clock skip the phase, unless a registered tutorial trigger takes the click first.
    /// </summary>
    public class DayPhaseTests : KitchenTest
    {
        private const string SHUTTERS_SOUND = "Sushi_SkipPhaseShutters";

        [Fact]
        public void ADayRunsThroughItsPhasesWithTheShuttersFollowing()
        {
            Kitchen kitchen = StartKitchen();
            var service = Game.CurrentSushiGameService;
            // Every phase change is recorded as a (previous, current) pair, so the order of
            // changes can be checked at the end.
            var changes = new List<(SushiDayPhase, SushiDayPhase)>();
            int ended = 0;
            service.SushiTime.CurrentPhaseChanged += (previous, current) => changes.Add((previous, current));
            service.DayFlow.DayEnded += () => ended++;
            var animator = kitchen.Shutters.GetComponent<Animator>();

            // The day starts in preparation, with the close state at normalized time 1 and no
            // shutter sound played.
            AssertShutters(animator, "CloseShutters", 1f);
            Assert.DoesNotContain(SHUTTERS_SOUND, MasterAudio.PlayedGroups);
            // After 60.5 s the regular phase has begun: the shutters open and their sound group
            // has played.
            kitchen.StepSeconds(60.5f);
            AssertShutters(animator, "OpenShutters", 0f);
            Assert.Contains(SHUTTERS_SOUND, MasterAudio.PlayedGroups);
            kitchen.StepSeconds(240f);
            AssertShutters(animator, "CloseShutters", 0f);
            Assert.Equal(0, ended);
            // Another 240 s reach cleanup and close the shutters without ending the day. 70 s more
            // end it exactly once.
            kitchen.StepSeconds(70f);

            Assert.Equal(1, ended);
            Assert.Equal(new[] { (SushiDayPhase.Preparation, SushiDayPhase.Regular), (SushiDayPhase.Regular, SushiDayPhase.Cleanup) }, changes);
            // StartNextDay moves on to day 2 and back to the preparation phase.
            service.DayFlow.StartNextDay();
            Assert.Equal(2, service.DayFlow.CurrentDay);
            Assert.Equal(SushiDayPhase.Preparation, service.SushiTime.CurrentPhase);
        }

        [Fact]
        public void AClickSkipsThePhaseUnlessAClickedHandlerConsumesIt()
        {
            Kitchen kitchen = StartKitchen();
            SushiTime time = Game.CurrentSushiGameService.SushiTime;
            // A fresh trigger is registered before each click, so both the shutters and the clock
            // are checked.
            foreach (Clickable clicked in new Clickable[] { kitchen.Shutters, kitchen.Clock })
            {
                // The day phases tutorial consumes the first click on the shutters or the clock.
                ScriptableObject.CreateInstance<SushiTutorialTriggerDayPhases>().Register();
                kitchen.Click(clicked);
                Assert.Equal(SushiDayPhase.Preparation, time.CurrentPhase);
            }

            // Without a trigger, each click moves the day one phase on.
            kitchen.Click(kitchen.Clock);
            Assert.Equal(SushiDayPhase.Regular, time.CurrentPhase);
            kitchen.Click(kitchen.Shutters);
            Assert.Equal(SushiDayPhase.Cleanup, time.CurrentPhase);
        }

        private static void AssertShutters(Animator animator, string state, float normalizedTime)
        {
            // Reads layer 0 and compares the state's short name hash and its normalized time in
            // one tuple.
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            Assert.Equal((Animator.StringToHash(state), normalizedTime), (info.shortNameHash, info.normalizedTime));
        }
    }
}
