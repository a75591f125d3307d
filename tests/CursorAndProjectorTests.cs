/*
 * The maki cutting projector's layout, the virtual cursor selector over the kitchen's cursor and
 * the cutting summary's counters, on objects of the example's kitchen.
 */
using CS.GUI;
using TMPro;
using UnityEngine;
using Xunit;

namespace Sushi.Tests
{
    /// <summary>
    /// Checks three GUI pieces of a started kitchen, reading their private fields through
    /// EngineHost. The cutting projector is built from left, middle and right projectors that stay
    /// disabled until SetActive(true). The virtual cursor selector picks a target under the
    /// world-space cursor through a layer mask. The cutting summary turns an array of per-cut
    /// results into label texts.
    /// </summary>
    public class CursorAndProjectorTests : KitchenTest
    {
        [Fact]
        public void TheProjectorStretchesTheMiddleToTheWidthAndCollapsesItWhenTheEndsAreWider()
        {
            var projector = StartKitchen().MakiCuttingProjector;
            var left = EngineHost.GetField<Projector>(projector, "leftProjector");
            var middle = EngineHost.GetField<Projector>(projector, "middleProjector");
            var right = EngineHost.GetField<Projector>(projector, "rightProjector");
            Assert.False(left.enabled || middle.enabled || right.enabled);
            projector.SetActive(true);
            Assert.True(left.enabled && middle.enabled && right.enabled);

            // At width 1 the right piece sits at x = 1 and the middle piece at half of that, 0.5,
            // stretched to an aspect ratio of 8.
            projector.SetWidth(1f);
            Assert.Equal(8f, middle.aspectRatio, 4);
            Assert.Equal(0.5f, middle.transform.localPosition.x, 4);
            Assert.Equal(1f, right.transform.localPosition.x, 4);

            // At 0.15 the two ends alone are wider than the width, so the middle's aspect ratio
            // drops to 0. The pieces then keep a floor: the right piece sits at 0.2 and the middle
            // at 0.1, not at 0.15 and 0.075.
            projector.SetWidth(0.15f);
            Assert.Equal(0f, middle.aspectRatio);
            Assert.Equal(0.1f, middle.transform.localPosition.x, 4);
            Assert.Equal(0.2f, right.transform.localPosition.x, 4);
        }

        [Fact]
        public void TheSelectorFindsOnlyTheIngredientLayerUntilAnotherMaskIsSetAndHideClearsTheTarget()
        {
            var kitchen = StartKitchen();
            var selector = new VirtualCursorSelector();
            selector.Show();
            Assert.True(selector.IsShown);
            // Show puts the shared world-space cursor at (960, 540, 0) before anything is pointed
            // at.
            Assert.Equal(new Vector3(960f, 540f, 0f), GUIKitchen.Me.WorldSpaceVirtualCursor.transform.position);

            kitchen.PointAt(kitchen.RiceBlob);
            // One step lets the pointing take effect before UpdateTarget samples it. The target
            // can then be read as a typed component or as any component, such as its BoxCollider.
            // A type the object doesn't carry gives false.
            kitchen.Step();
            selector.UpdateTarget();
            Assert.True(selector.TryGetTarget(out BlobProductPart blob));
            Assert.Same(kitchen.RiceBlob, blob);
            Assert.False(selector.TryGetTarget(out Nigiri _));
            Assert.True(selector.TryGetTargetComponent(out BoxCollider _));

            kitchen.PointAt(kitchen.NigiriStand);
            kitchen.Step();
            // Under the starting mask the stand isn't found, not even as a Clickable. After
            // SetLayerMask with Default, the same pointing finds it without another step.
            selector.UpdateTarget();
            Assert.False(selector.TryGetTarget(out Clickable _));
            selector.SetLayerMask(LayerMask.GetMask("Default"));
            selector.UpdateTarget();
            Assert.True(selector.TryGetTarget(out NigiriCreationStand stand));
            Assert.Same(kitchen.NigiriStand, stand);

            // Hide clears the target as well, so both kinds of lookup fail afterwards.
            selector.Hide();
            Assert.False(selector.IsShown);
            Assert.False(selector.TryGetTarget(out Clickable _));
            Assert.False(selector.TryGetTargetComponent(out BoxCollider _));
        }

        [Fact]
        public void TheCuttingSummaryCountsOnlyTheCutsDoneSoFar()
        {
            var summary = StartKitchen().CuttingSummary;
            // Only the first 3 of the 5 results count. True, false, true gives 2 successes and 1
            // failure, and the trailing true and false are ignored.
            summary.Refresh(new[] { true, false, true, true, false }, 3, 5);

            Assert.Equal("2", EngineHost.GetField<TMP_Text>(summary, "successfulCutsLabel").text);
            Assert.Equal("1", EngineHost.GetField<TMP_Text>(summary, "failedCutsLabel").text);
            Assert.Equal("3/5", EngineHost.GetField<TMP_Text>(summary, "cutCountLabel").text);
        }
    }
}
