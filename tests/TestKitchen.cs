/*
 * Test helpers: every test starts from a clean engine and, where it needs one, the example's
 * kitchen as the program builds it. The engine's state is global, so tests run one at a time.
 */
using Sushi.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sushi.Tests
{
    public abstract class KitchenTest
    {
        protected KitchenTest()
        {
            EngineHost.Reset();
            EngineHost.RethrowExceptions = true;
            EngineHost.PrintLogs = false;
        }

        /// <summary>
        /// Tutorials are off unless asked for: with them on, a station's first use opens its
        /// tutorial video on the phone, which stops the kitchen's clicks.
        /// </summary>
        protected static Kitchen StartKitchen(bool tutorials = false)
        {
            PlayerPrefs.SetInt(SushiBootstrap.TUTORIAL_SELECTION_PREF, tutorials ? 1 : 0);
            Kitchen kitchen = Kitchen.Build();
            kitchen.Step();
            return kitchen;
        }
    }
}
