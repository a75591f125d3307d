/*
 * Checks the sushi mastery belts from experience to screen: experience added through PlayerStats,
 * directly or by serving a plate in a started kitchen, should award belts in order, show the
 * matching belt trophies, raise supplier badges and drive the contacts app's fisherman tiles and
 * mastery bar. Each test starts its own kitchen and reads the phone views' UI fields through
 * EngineHost.GetField to check labels, sprites, colors, badge images and slider values. Tiles and
 * the bar are read only after OpenContacts has opened the app. A last test checks that in sandbox
 * state the trophies stay shown after experience and a save apply.
 */
using System.Collections.Generic;
using System.Linq;
using Baking.GUI.PhoneUI;
using CS.GUI;
using Initialization;
using Sushi.Example;
using Sushi.GUI;
using Sushi.GUI.Phone;
using Sushi.GUI.Phone.Contacts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Sushi.Tests
{
    public class ContactsTests : KitchenTest
    {
        private static readonly Color Orange = new Color(1f, 0.5f, 0f, 1f);

        [Fact]
        public void ServingUpToTheWhiteBeltShowsItsTrophyAndTheContactsTilesOfEverySupplier()
        {
            Kitchen kitchen = StartKitchen();
            var stats = Game.CurrentSushiGameService.PlayerStats;
            var slot = kitchen.CheckoutStand.RegularCheckoutSlots[0];
            // These 10 plus the experience earned by the serve below must come to exactly the 20
            // that leave level 0 (as in the 20 + 30 + 40 + 7 test), since the assert wants level 1
            // with 0 left over.
            stats.AddExperience(10);

            // This click sequence on plate, spawn point, nigiri, plate and flag is the serve that
            // earns the rest of the experience.
            kitchen.Click(kitchen.Plate);
            kitchen.Click(slot.SlotSpawnPoints[0]);
            kitchen.Click(kitchen.ReadyNigiri);
            kitchen.Click(kitchen.Plate);
            kitchen.Click(slot.Flag);

            Assert.Equal((1, 0, MasteryBelt.White), (stats.CurrentLevel, stats.AccumulatedExp, stats.AchievedBelt));
            // One belt reached, so only the first trophy shows.
            Assert.Equal(new[] { true, false, false }, Shown(kitchen));

            var tiles = OpenContacts();
            Assert.Equal(2, tiles.Count);
            Assert.Equal(new[] { "DLC_Sushi_supplier_hiro", "DLC_Sushi_supplier_aiko" }, tiles.Select(x => Label(x, "fishermanName")));
            Assert.Equal(new[] { "DLC_Sushi_salmon", "DLC_Sushi_tuna" }, tiles.Select(x => Label(x, "fishName")));
            Assert.Equal(new[] { "supplier_hiro", "supplier_aiko" }, tiles.Select(x => Picture(x, "fishermanImage").sprite.name));
            Assert.Equal(new[] { "salmon", "tuna" }, tiles.Select(x => Picture(x, "fishImage").sprite.name));
            // Each tile's belt image takes its belt's color: white for the first supplier, orange
            // for the second.
            Assert.Equal(new[] { Color.white, Orange }, tiles.Select(x => Picture(x, "beltImage").color));
            // Only the first tile shows the new badge, since only the White belt has been reached.
            Assert.Equal(new[] { true, false }, tiles.Select(x => Picture(x, "newBadgeNotification").enabled));
            // Level 1 with no experience puts the bar at its start.
            Assert.Equal(0f, Bar<Slider>("slider").value);
        }

        [Fact]
        public void ABadgeShowsOnItsOpenTileAndHighlightingTheTileClearsIt()
        {
            StartKitchen();
            var notifications = Game.CurrentSushiGameService.Notifications;
            var tiles = OpenContacts();
            // No experience yet, so the first tile has no badge.
            Assert.False(Picture(tiles[0], "newBadgeNotification").enabled);

            // 20 experience reaches level 1 and the White belt, turning the badge on while the app
            // is already open.
            Game.CurrentSushiGameService.PlayerStats.AddExperience(20);
            Assert.True(Picture(tiles[0], "newBadgeNotification").enabled);

            var button = EngineHost.GetField<ExtendableButton>(tiles[1], "button");
            // Hovering the second tile leaves Supplier badge 1 in place.
            button.OnPointerEnter(new PointerEventData(EventSystem.current));
            Assert.True(notifications.HasBadge(BadgeType.Supplier, 1));

            button = EngineHost.GetField<ExtendableButton>(tiles[0], "button");
            // Hovering the first tile highlights its button and clears both the stored badge and
            // its image.
            button.OnPointerEnter(new PointerEventData(EventSystem.current));
            Assert.Equal(SelectionState.Highlighted, button.CurrentSelectionState);
            Assert.False(notifications.HasBadge(BadgeType.Supplier, 1));
            Assert.False(Picture(tiles[0], "newBadgeNotification").enabled);
        }

        [Fact]
        public void TheMasteryBarRunsFromTheAchievedBeltToTheNextAndIsFullAtTheBlackBelt()
        {
            StartKitchen();
            var stats = Game.CurrentSushiGameService.PlayerStats;

            // White at level 1, Orange at level 3: 30 to leave level 1 and 5 of the 40 of level 2.
            stats.AddExperience(20 + 30 + 5);
            OpenContacts();
            // The bar spans levels 1 to 3, 30 + 40 = 70 experience; 55 in total sits 30 + 5 = 35
            // into it, and 35 / 70 = 0.5, compared to 4 decimal places.
            Assert.Equal(0.5f, Bar<Slider>("slider").value, 4);
            Assert.Equal((Color.white, Orange), (Bar<Image>("underlayBar").color, Bar<Image>("overlayBar").color));
            Assert.True(Bar<Image>("underlayBarOverlay").enabled);

            PhoneController.Me.HideWindow();
            stats.AddExperience(200);
            OpenContacts();
            Assert.Equal(MasteryBelt.Black, stats.AchievedBelt);
            // At Black there is no next belt, so the bar is full, the underlay clear and its
            // overlay hidden.
            Assert.Equal(1f, Bar<Slider>("slider").value);
            Assert.Equal((Color.clear, Color.black), (Bar<Image>("underlayBar").color, Bar<Image>("overlayBar").color));
            Assert.False(Bar<Image>("underlayBarOverlay").enabled);
        }

        [Fact]
        public void ExperienceOverSeveralLevelsAwardsEachBeltInTurnAndAnAppliedSaveShowsEveryBeltHeld()
        {
            Kitchen kitchen = StartKitchen();
            var stats = Game.CurrentSushiGameService.PlayerStats;
            var awarded = new List<MasteryBelt>();
            stats.BeltAwarded += awarded.Add;

            // 97 = 20 + 30 + 40 + 7: three levels in one call with 7 left over, and the two belts
            // in that span are awarded in turn.
            stats.AddExperience(20 + 30 + 40 + 7);

            Assert.Equal((3, 7, 20), (stats.CurrentLevel, stats.AccumulatedExp, stats.GachaPoints));
            Assert.Equal(new[] { MasteryBelt.White, MasteryBelt.Orange }, awarded);
            Assert.True(Game.CurrentSushiGameService.Notifications.HasBadge(BadgeType.Supplier, 2));
            Assert.Equal(new[] { true, true, false }, Shown(kitchen));

            // Applying a save again must leave the trophies as the earned belts set them.
            CookingSave.RaiseSaveApplied();
            Assert.Equal(new[] { true, true, false }, Shown(kitchen));
        }

        [Fact]
        public void InSandboxModeTheTrophiesKeepTheirSceneState()
        {
            // Built without StartKitchen so the sandbox state is set before the first Step.
            Kitchen kitchen = Kitchen.Build();
            GameManager.Me.State = GameState.SushiSandbox;
            kitchen.Step();

            Assert.All(Shown(kitchen), Assert.True);
            Game.CurrentSushiGameService.PlayerStats.AddExperience(20);
            CookingSave.RaiseSaveApplied();
            Assert.All(Shown(kitchen), Assert.True);
        }

        private static bool[] Shown(Kitchen kitchen)
        {
            // A trophy counts as shown only when both its renderer and its collider are enabled.
            return kitchen.BeltTrophies.Values.Select(x => x.GetComponent<MeshRenderer>().enabled && x.GetComponent<BoxCollider>().enabled).ToArray();
        }

        private static IReadOnlyList<GUIFishermanTile> OpenContacts()
        {
            PhoneController.Me.OpenApp(PhoneController.Me.GetApp<SushiContactsApp>());
            // The tiles the list displays right after the contacts app opens.
            return EngineHost.GetField<GUIFishermanTileList>(PhoneController.Me.GetView<SushiContactsAppView>(), "tileList").DisplayedElements;
        }

        private static T Bar<T>(string field)
        {
            // Reads progressBar from the contacts view, so call it only after OpenContacts.
            var bar = EngineHost.GetField<GUIMasteryProgressBar>(PhoneController.Me.GetView<SushiContactsAppView>(), "progressBar");
            return EngineHost.GetField<T>(bar, field);
        }

        private static string Label(GUIFishermanTile tile, string field) => EngineHost.GetField<AutoLocalizedTextMeshProUGUI>(tile, field).LocId;

        private static Image Picture(GUIFishermanTile tile, string field) => EngineHost.GetField<Image>(tile, field);
    }
}
