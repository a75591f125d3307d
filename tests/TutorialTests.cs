/*
 * Checks the tutorial service in the example kitchen with tutorials switched on. Using a station
 * in a given way opens its tutorial video on the phone once and unlocks its id. Subtitles show at
 * set video times, served dishes lead to tutorials that play after a short delay, and a loaded
 * save decides whether triggers come back. Tests drive the kitchen by clicks and by buttons in the
 * phone's hierarchy, and read private view fields by reflection.
 */
using System.Linq;
using Baking.GUI.PhoneUI;
using Sushi.DishEvaluation;
using Sushi.Example;
using Sushi.GUI.Phone.Tutorial;
using Sushi.Tutorial;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Sushi.Tests
{
    public class TutorialTests : KitchenTest
    {
        private static TutorialService Tutorial => Game.CurrentSushiGameService.Tutorial;
        private static PhoneController Phone => PhoneController.Me;

        [Fact]
        public void TheMakiKnifeUsedWhereTheSushiKnifeBelongsPlaysTheMakiTutorialOnceWithItsSubtitles()
        {
            Kitchen kitchen = StartKitchen(tutorials: true);
            // Clicking the maki knife only picks it up; no tutorial plays yet.
            kitchen.Click(kitchen.MakiKnife);
            Assert.Same(kitchen.MakiKnife, kitchen.Player.ActiveMovable);
            Assert.False(Phone.Active);
            Assert.False(Tutorial.IsUnlocked(8));

            // Using the maki knife at the sushi knife's spot opens the tutorial app with the maki
            // video and unlocks id 8 but not id 6.
            kitchen.Click(kitchen.SushiKnifeContext);
            Assert.True(Phone.Active);
            Assert.IsType<TutorialApp>(Phone.CurrentApp);
            var view = Phone.GetView<TutorialAppView>();
            Assert.True(view.Active);
            var video = EngineHost.GetField<VideoPlayer>(view, "videoPlayer");
            Assert.Equal("sushi_tutorials/MakiIngredients_video", video.clip.name);
            Assert.True(video.isPlaying);
            Assert.True(Tutorial.IsUnlocked(8));
            Assert.False(Tutorial.IsUnlocked(6));

            // The first subtitle stays for the default 3 s; the second for its own 5 s from 4 s.
            var subtitle = EngineHost.GetField<TMP_Text>(view, "subtitleLabel");
            Assert.False(subtitle.gameObject.activeSelf);
            const string first = "DLC_Sushi_Tutorial_Subtitle_8_1", second = "DLC_Sushi_Tutorial_Subtitle_8_2";
            // Each pass steps by the target time minus the video's current time, so the checks
            // land at video times 1, 3.7, 8.5 and 9.5 s; null means no subtitle is shown.
            foreach (var (seconds, shown) in new[] { (1f, first), (3.7f, null), (8.5f, second), (9.5f, null) })
            {
                kitchen.StepSeconds(seconds - (float) video.time);
                Assert.Equal(shown, subtitle.gameObject.activeSelf ? subtitle.text : null);
            }

            Phone.HideWindow();
            // With id 8 unlocked, neither a repeat at the same spot nor the cutting machine click
            // brings up the phone.
            kitchen.Click(kitchen.SushiKnifeContext);
            kitchen.Click(kitchen.CuttingMachine);
            Assert.False(Phone.Active);

            // The end of the game takes every trigger off the static events.
            Object.Destroy(kitchen.Bootstrap.gameObject);
            Assert.False(Tutorial.Initialized);
            // After the teardown, the pan's left click opens nothing.
            Object.FindObjectOfType<TamagoyakiPan>().OnLeftClick();
            Assert.False(Phone.Active);
        }

        [Fact]
        public void AnImperfectDishPlaysTheEvaluationTutorialASecondLaterThenTheNextDishTheExperienceOne()
        {
            Kitchen kitchen = StartKitchen(tutorials: true);
            var dishServe = Game.CurrentSushiGameService.DishServe;
            // A score of 0.5 with no elements is an imperfect dish, recorded straight into the
            // service without a kitchen serve.
            var good = new DishEvaluationData(0.5f, new DishElementEvaluationData[0]);

            dishServe.RecordRegularDish(new RegularDishServeResult(dishServe.NextRegularDishId(), good, 0, 0f));
            // The evaluation tutorial waits about a second: it is not shown at 0.9 s, is shown by
            // 1.1 s, and unlocks id 16 only.
            kitchen.StepSeconds(0.9f);
            Assert.False(Phone.Active);
            kitchen.StepSeconds(0.2f);
            Assert.True(Phone.Active);
            Assert.True(Tutorial.IsUnlocked(16));
            Assert.False(Tutorial.IsUnlocked(17));

            Phone.HideWindow();
            // The next dish, an order this time, plays id 17 after the same delay.
            dishServe.RecordOrderDish(new OrderDishServeResult(1, good, 0, 0f));
            Assert.False(Phone.Active);
            kitchen.StepSeconds(1.1f);
            Assert.True(Phone.Active);
            Assert.True(Tutorial.IsUnlocked(17));

            Phone.HideWindow();
            dishServe.RecordOrderDish(new OrderDishServeResult(2, good, 0, 0f));
            // With both ids unlocked, a third dish plays nothing.
            kitchen.StepSeconds(1.5f);
            Assert.False(Phone.Active);
        }

        [Fact]
        public void ALoadedSaveRegistersTheTriggersOfLockedTutorialsOrUnlocksEveryTutorial()
        {
            Kitchen kitchen = StartKitchen(tutorials: true);
            // The rice cooker unlocks id 3, and the pack is saved after the phone is hidden.
            kitchen.Click(kitchen.RiceCooker);
            Assert.True(Tutorial.IsUnlocked(3));
            Phone.HideWindow();
            string saved = JsonUtility.ToJson(Tutorial.SaveYourself());

            // Stored setting on: the unlocked id stays, its trigger does not come back, the others do.
            Load(saved);
            // The save keeps id 3 unlocked, so the rice cooker stays silent while the cutting
            // machine's trigger still opens the phone.
            Assert.True(Tutorial.IsUnlocked(3));
            Assert.False(Tutorial.IsUnlocked(8));
            kitchen.Click(kitchen.RiceCooker);
            Assert.False(Phone.Active);
            kitchen.Click(kitchen.CuttingMachine);
            Assert.True(Phone.Active);
            Phone.HideWindow();

            // Stored setting off, no stored setting with the preference off, and Sandbox whatever is
            // stored: every tutorial unlocked and no trigger registered.
            Load("{\"unlockedTutorials\":[],\"tutorialTriggersActive\":false}");
            AssertAllUnlockedAndNoTrigger(kitchen);
            // This case has no stored setting and the preference off.
            PlayerPrefs.SetInt(SushiBootstrap.TUTORIAL_SELECTION_PREF, 0);
            Load("{\"unlockedTutorials\":[]}");
            AssertAllUnlockedAndNoTrigger(kitchen);
            PlayerPrefs.SetInt(SushiBootstrap.TUTORIAL_SELECTION_PREF, 1);
            // Sandbox ignores a stored true.
            GameManager.Me.State = GameState.Sandbox;
            Load("{\"unlockedTutorials\":[],\"tutorialTriggersActive\":true}");
            AssertAllUnlockedAndNoTrigger(kitchen);

            // No stored setting with the preference on registers the triggers.
            GameManager.Me.State = GameState.None;
            // Back in GameState.None with the preference on, a pack without the setting
            // re-registers the cutting machine's trigger.
            Load("{\"unlockedTutorials\":[]}");
            Assert.False(Tutorial.IsUnlocked(8));
            kitchen.Click(kitchen.CuttingMachine);
            Assert.True(Phone.Active);
        }

        [Fact]
        public void SushiSandboxCountsEveryIdAsUnlockedAndAnUnknownVideoDoesNothing()
        {
            StartKitchen(tutorials: true);
            GameManager.Me.State = GameState.SushiSandbox;
            // SushiSandbox reports every id as unlocked without storing any of them: back in None,
            // id 3 is locked again.
            Assert.True(Tutorial.IsUnlocked(3) && Tutorial.IsUnlocked(999));
            GameManager.Me.State = GameState.None;
            Assert.False(Tutorial.IsUnlocked(3));

            // An id with no tutorial video neither opens the phone nor gets unlocked.
            Tutorial.PlayTutorialVideo(999);
            Assert.False(Phone.Active);
            Assert.False(Tutorial.IsUnlocked(999));
        }

        [Fact]
        public void ThePhoneButtonShowsTheWindowWhoseGachaButtonOpensTheAppAndItsTutorial()
        {
            StartKitchen(tutorials: true);
            // The phone button toggles the window; pressed again at the end, it hides it.
            Press("PhoneButton");
            Assert.True(Phone.Active);
            Assert.False(Tutorial.IsUnlocked(19));

            // Opening the gacha app the first time shows tutorial 19 in the tutorial app instead
            // of the gacha app.
            Press("SushiGachaAppButton");
            Assert.True(Tutorial.IsUnlocked(19));
            Assert.IsType<TutorialApp>(Phone.CurrentApp);
            Assert.Equal("sushi_tutorials/GachaApp_video", EngineHost.GetField<VideoPlayer>(Phone.GetView<TutorialAppView>(), "videoPlayer").clip.name);

            Press("PhoneButton");
            Assert.False(Phone.Active);
        }

        /// <summary>
        /// Searches inactive children too; Single fails unless exactly one button has the name.
        /// </summary>
        private static void Press(string button) => Phone.GetComponentsInChildren<Button>(true).Single(x => x.name == button).Press();

        private static void Load(string json)
        {
            // The service is deinitialized and initialized again before the pack's AfterLoad runs,
            // so each load is applied to a freshly initialized service.
            Tutorial.Deinitialize();
            Tutorial.Initialize(null);
            JsonUtility.FromJson<TutorialSavePack>(json).AfterLoad();
        }

        private static void AssertAllUnlockedAndNoTrigger(Kitchen kitchen)
        {
            // Ids 1 and 21 are sampled as unlocked. The cutting machine click opens the phone
            // whenever its trigger is registered, so a hidden phone shows it is not.
            Assert.True(Tutorial.IsUnlocked(1) && Tutorial.IsUnlocked(21));
            kitchen.Click(kitchen.CuttingMachine);
            Assert.False(Phone.Active);
        }
    }
}
