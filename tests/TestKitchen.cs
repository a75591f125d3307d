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

        protected static Kitchen StartKitchen()
        {
            Kitchen kitchen = Kitchen.Build();
            kitchen.Step();
            return kitchen;
        }
    }
}
