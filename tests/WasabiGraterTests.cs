/*
 * Wasabi grating and collecting on the example's grater, played through clicks and the minigame
 * axes: a whole grating, the progress and the sound, the cancel, the refusals, a click while grating,
 * the counter spot and the brush's stamps.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using Sushi.Example;
using UnityEngine;
using Xunit;

namespace Sushi.Tests
{
    public class WasabiGraterTests : KitchenTest
    {
        private const string GRATING_SOUND = "Sushi_WasabiGrating";

        [Fact]
        public void AGratedRootIsCollectedBlobByBlobIntoTheContainerUntilTheGraterIsEmpty()
        {
            // StartGrating leaves the root in hand with grating begun, so the root is captured
            // here before Grate to check afterwards that this very part is gone, not only that the
            // hand is empty.
            Kitchen kitchen = StartGrating();
            ProductPart root = Player.Me.ActivePart;
            Grate(kitchen);

            WasabiGrater grater = kitchen.WasabiGrater;
            // A full grating is expected to leave progress at exactly 1, to leave three blobs to
            // collect and to leave both the sound and the paint in their finished states.
            Assert.Equal(1f, grater.ContextController.CurrentProgress01);
            Assert.Equal(3, grater.NumberBlobsLeftToCollect);
            Assert.True(root == null && Player.Me.ActiveMovable == null);
            Assert.False(MasterAudio.IsSoundGroupPlaying(GRATING_SOUND));
            Assert.True(IsPainted(kitchen));

            // The grater is clicked with an empty hand, then the container is pointed at for two
            // steps, which is when the collect hint is expected.
            kitchen.Click(grater);
            kitchen.PointAt(kitchen.WasabiContainer);
            kitchen.Step(2);
            Assert.True(Game.Input.IsHintShown("DLC_Sushi_collectWasabi"));
            // Each click on the container moves one blob, so three clicks are needed for the three
            // blobs left.
            for (int i = 0; i < 3; i++)
            {
                kitchen.Click(kitchen.WasabiContainer);
            }

            Assert.Equal(new[] { 6027, 6027, 6027 }, kitchen.WasabiContainer.Parts.Select(x => x.ID));
            Assert.Equal(0, grater.NumberBlobsLeftToCollect);
            Assert.False(IsPainted(kitchen));
            // Emptying the grater is expected to clear both the painted mask and the stamp count.
            Assert.Equal(0, kitchen.WasabiPaintData.StampCount);
            // A fourth click with no blobs left adds nothing, so the count stays at three.
            kitchen.Click(kitchen.WasabiContainer);
            Assert.Equal(3, kitchen.WasabiContainer.Parts.Count);
        }

        [Fact]
        public void TheGraterClickedWithTheContainerInHandCollectsIntoIt()
        {
            Kitchen kitchen = StartGrating();
            Grate(kitchen);
            // This is the reverse order from the first test: the container is taken into hand
            // first and the grater is the one pointed at and clicked.
            kitchen.Click(kitchen.WasabiContainer);
            kitchen.PointAt(kitchen.WasabiGrater);
            kitchen.Step(2);
            Assert.True(Game.Input.IsHintShown("DLC_Sushi_collectWasabi"));

            kitchen.Click(kitchen.WasabiGrater);
            Assert.Equal(6027, Assert.Single(kitchen.WasabiContainer.Parts).ID);
            // One click on the grater moves a single blob, leaving two of the three.
            Assert.Equal(2, kitchen.WasabiGrater.NumberBlobsLeftToCollect);
        }

        [Fact]
        public void TheSoundPlaysOnlyWhileMovingAndTheExitCancelsKeepingTheRoot()
        {
            Kitchen kitchen = StartGrating();
            ProductPart root = Player.Me.ActivePart;
            Move(kitchen, 0.13f);
            Assert.True(MasterAudio.IsSoundGroupPlaying(GRATING_SOUND));
            Assert.True(ProductVisualsShown(kitchen));
            // A step with the axis back at zero is expected to stop the sound, so it plays only on
            // steps that move.
            kitchen.Step();
            Assert.False(MasterAudio.IsSoundGroupPlaying(GRATING_SOUND));
            Move(kitchen, -0.13f);
            Assert.True(IsPainted(kitchen));

            // The cancel is expected to hide the product and clear the paint while the root stays
            // in hand and no blobs are made.
            kitchen.Press("RightClick");
            Assert.False(MasterAudio.IsSoundGroupPlaying(GRATING_SOUND));
            Assert.False(ProductVisualsShown(kitchen));
            Assert.False(IsPainted(kitchen));
            Assert.Same(root, Player.Me.ActivePart);
            Assert.Equal(0, kitchen.WasabiGrater.NumberBlobsLeftToCollect);
            float progress = kitchen.WasabiGrater.ContextController.CurrentProgress01;
            // After the cancel, axis input must no longer change the progress.
            Move(kitchen, 0.13f);
            Assert.Equal(progress, kitchen.WasabiGrater.ContextController.CurrentProgress01);
        }

        [Fact]
        public void ATiltedGraterOrOneWithBlobsLeftDoesNotStartGrating()
        {
            Kitchen kitchen = StartKitchen();
            // At a 15 degree tilt the grater refuses the root, but at 8 degrees it accepts it.
            kitchen.WasabiGrater.transform.rotation = Quaternion.Euler(15f, 0f, 0f);
            kitchen.Click(kitchen.WasabiRoot);
            kitchen.Click(kitchen.WasabiGrater);
            Assert.False(ProductVisualsShown(kitchen));

            kitchen.WasabiGrater.transform.rotation = Quaternion.Euler(8f, 0f, 0f);
            kitchen.Click(kitchen.WasabiGrater);
            Assert.True(ProductVisualsShown(kitchen));
            Grate(kitchen);

            // The grater still holds three blobs, so a second root is refused: progress stays at 1
            // and the root stays in hand.
            kitchen.Click(kitchen.WasabiRoot);
            ProductPart secondRoot = Player.Me.ActivePart;
            kitchen.Click(kitchen.WasabiGrater);
            Assert.False(ProductVisualsShown(kitchen));
            Assert.Equal(1f, kitchen.WasabiGrater.ContextController.CurrentProgress01);
            Assert.Same(secondRoot, Player.Me.ActivePart);
            Assert.Equal(3, kitchen.WasabiGrater.NumberBlobsLeftToCollect);
        }

        [Fact]
        public void AClickWhileGratingStartsNoOtherAndTheBowlGoesDownOnTheCounterSpot()
        {
            Kitchen kitchen = StartGrating();
            Move(kitchen, -0.13f);
            float progress = kitchen.WasabiGrater.ContextController.CurrentProgress01;
            // A click while grating is under way must not restart it, so the progress is
            // unchanged.
            kitchen.Click(kitchen.WasabiGrater);
            Assert.Equal(progress, kitchen.WasabiGrater.ContextController.CurrentProgress01);
            // Grate still completes after the earlier extra move, with three blobs.
            Grate(kitchen);
            Assert.Equal(3, kitchen.WasabiGrater.NumberBlobsLeftToCollect);

            kitchen.Click(kitchen.WasabiContainer);
            // Holding the container, a click on the grater takes one blob, and then the counter
            // spot click sets the container down, stored in the spot's spawn field.
            kitchen.Click(kitchen.WasabiGrater);
            kitchen.Click(kitchen.WasabiCounterSpot);
            Assert.Same(kitchen.WasabiContainer, kitchen.WasabiCounterSpot.spawn);
            kitchen.Click(kitchen.WasabiContainer);
            Assert.Same(kitchen.WasabiContainer, Player.Me.ActiveMovable);
            // After the container is put back, the root can be taken again and arrives as part
            // 6026, while the container keeps its single blob.
            kitchen.Click(kitchen.WasabiCounterSpot);
            kitchen.Click(kitchen.WasabiRoot);
            Assert.Equal(6026, Player.Me.ActivePart.ID);
            Assert.Equal(6027, Assert.Single(kitchen.WasabiContainer.Parts).ID);
        }

        [Fact]
        public void SmallMovesCarryTheirDistanceSoStampsFollowTheSpacing()
        {
            Kitchen kitchen = StartGrating();
            for (int i = 0; i < 5; i++)
            {
                // Each 0.035 move is shorter than the spacing, so stamps only appear if distance
                // carries over between moves: the running total passes 0.05 on the second move,
                // 0.10 on the third and 0.15 on the fifth.
                Move(kitchen, 0.035f);
            }

            // 0.175 travelled with a spacing of 0.05
            Assert.Equal(3, kitchen.WasabiPaintData.StampCount);
        }

        private static Kitchen StartGrating()
        {
            Kitchen kitchen = StartKitchen();
            kitchen.Click(kitchen.WasabiRoot);
            kitchen.Click(kitchen.WasabiGrater);
            return kitchen;
        }

        /// <summary>
        /// Back and forth by 0.13 until the grating completes: the 16th move passes full progress.
        /// </summary>
        private static void Grate(Kitchen kitchen)
        {
            for (int i = 0; i < 16; i++)
            {
                // Even indices push right and odd ones push left, so every step moves 0.13 back
                // and forth.
                Move(kitchen, i % 2 == 0 ? 0.13f : -0.13f);
            }
        }

        private static void Move(Kitchen kitchen, float x)
        {
            // The axis is reset after the single step so that later Step calls see no input and
            // move nothing.
            Kitchen.Device.SetAxis("MinigameAxis1", x);
            kitchen.Step();
            Kitchen.Device.SetAxis("MinigameAxis1", 0f);
        }

        private static bool ProductVisualsShown(Kitchen kitchen)
        {
            // Passing true finds the Animator even while it is inactive, and its object's active
            // flag is what counts as the product being shown.
            return kitchen.WasabiGrater.GetComponentInChildren<Animator>(true).gameObject.activeSelf;
        }

        private static bool IsPainted(Kitchen kitchen)
        {
            RenderTexture mask = kitchen.WasabiPaintData.GetComponentInParent<WasabiGraterVisuals>().PaintedMaskRenderTexture;
            // Each flat index i is mapped to x = i % width and y = i / width, so for width 4, i =
            // 5 reads pixel (1, 1); any pixel with alpha above zero counts as painted.
            return Enumerable.Range(0, mask.width * mask.height).Any(i => mask.GetPixel(i % mask.width, i / mask.width).a > 0f);
        }
    }
}
