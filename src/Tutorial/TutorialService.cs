/*
 * Tracks which video tutorials are unlocked and which in-game tutorial triggers are registered,
 * and saves both as a unique saveable through the save manager. After Initialize, a new game calls
 * PrepareTutorialsNewGame, and a loaded game reaches SetDataFromSave through the save pack. Either
 * path turns triggers on, or skips them and unlocks every tutorial. Playing a tutorial video also
 * unlocks it. Deinitialize clears the unlocked set and unregisters every trigger.
 */
using System.Collections.Generic;
using System.Linq;
using Sushi;

namespace Sushi.Tutorial
{
    public class TutorialService : Initialization.IInitializable, ISaveable
    {
        public bool Initialized { get; private set; }
        public bool SaveInDefaultSave => false;
        public int SavePriority => 0;

        private bool TutorialTriggersActive { get; set; }

        private readonly HashSet<int> unlockedTutorialIds = new HashSet<int>();

        public void Initialize(System.Action initialized)
        {
            Game.SaveLoadManager.RegisterToSaveAsUnique(this);
            Initialized = true;
            initialized?.Invoke();
        }

        public void Deinitialize()
        {
            Initialized = false;
            unlockedTutorialIds.Clear();
            Game.SaveLoadManager.UnregisterFromSave(this);
            UnregisterTutorialTriggers();
        }

        public ISavePack SaveYourself()
        {
            return new TutorialSavePack().Set(unlockedTutorialIds, TutorialTriggersActive);
        }

        /// <summary>
        /// A game with the Sandbox flag unlocks every tutorial and returns without setting
        /// TutorialTriggersActive. A save with no stored trigger setting falls back to the
        /// SushiTutorialSelection preference, which defaults to 1, and any value above zero turns
        /// triggers on.
        /// </summary>
        public void SetDataFromSave(TutorialSavePack save)
        {
            if (LanleTix.Singleton<GameManager>.Me.GameStateHasFlag(GameState.Sandbox))
            {
                UnlockAllTutorials();
                return;
            }

            if (save.tutorialTriggersActive != null)
            {
                PrepareTutorialsSavedGame(save, save.tutorialTriggersActive.Value);
            }
            else
            {
                var tutorialState = UnityEngine.PlayerPrefs.GetInt("SushiTutorialSelection", 1);
                var tutorialTriggersActive = tutorialState > 0;
                PrepareTutorialsSavedGame(save, tutorialTriggersActive);
            }
        }

        private void PrepareTutorialsSavedGame(TutorialSavePack save, bool tutorialTriggersActive)
        {
            TutorialTriggersActive = tutorialTriggersActive;
            if (tutorialTriggersActive)
            {
                SetupForTutorialsEnabled(save);
            }
            else
            {
                UnlockAllTutorials();
            }
        }

        /// <summary>
        /// Triggers are registered only for tutorials not yet unlocked: with configured ids 1, 2
        /// and 3 and saved unlocked id 2, the triggers for 1 and 3 register.
        /// </summary>
        private void SetupForTutorialsEnabled(TutorialSavePack save)
        {
            unlockedTutorialIds.UnionWith(save.unlockedTutorials);
            var savedTutorialIds = new HashSet<int>(Game.Configurations.Sushi.Tutorial.Tutorials.Select(x => x.Id));
            savedTutorialIds.ExceptWith(unlockedTutorialIds);
            RegisterTutorialTriggersForIds(savedTutorialIds);
        }

        public void PrepareTutorialsNewGame(bool tutorialTriggersActive)
        {
            TutorialTriggersActive = tutorialTriggersActive;
            if (TutorialTriggersActive)
            {
                RegisterTutorialTriggers();
            }
            else
            {
                UnlockAllTutorials();
            }
        }

        public void UnlockTutorial(int tutorialId)
        {
            unlockedTutorialIds.Add(tutorialId);
        }

        /// <summary>
        /// The SushiSandbox flag makes every id count as unlocked even when the set is empty. It is
        /// checked on each call, whereas the Sandbox flag unlocks tutorials only at load.
        /// </summary>
        public bool IsUnlocked(int tutorialId)
        {
            return LanleTix.Singleton<GameManager>.Me.GameStateHasFlag(GameState.SushiSandbox) ||
                   unlockedTutorialIds.Contains(tutorialId);
        }

        /// <summary>
        /// Unlocking only adds ids: ids already present stay, and the set ignores duplicates.
        /// </summary>
        private void UnlockAllTutorials()
        {
            foreach (var tutorialConfiguration in Game.Configurations.Sushi.Tutorial.Tutorials)
            {
                UnlockTutorial(tutorialConfiguration.Id);
            }
        }

        private void RegisterTutorialTriggers()
        {
            foreach (var trigger in Game.Configurations.Sushi.Tutorial.Triggers)
            {
                trigger.Register();
            }
        }

        private void RegisterTutorialTriggersForIds(HashSet<int> tutorialIds)
        {
            foreach (var trigger in Game.Configurations.Sushi.Tutorial.Triggers)
            {
                if (tutorialIds.Contains(trigger.TutorialId))
                {
                    trigger.Register();
                }
            }
        }

        /// <summary>
        /// Unregisters every configured trigger, including triggers that were never registered.
        /// </summary>
        private void UnregisterTutorialTriggers()
        {
            foreach (var trigger in Game.Configurations.Sushi.Tutorial.Triggers)
            {
                trigger.Unregister();
            }
        }

        /// <summary>
        /// Searches the configuration for the id, and an unknown id does nothing. A known id is
        /// unlocked first; then the phone is forced open on the tutorial app, which shows its full
        /// view for that configuration.
        /// </summary>
        public void PlayTutorialVideo(int tutorialId)
        {
            foreach (var tutorialConfiguration in Game.Configurations.Sushi.Tutorial.Tutorials)
            {
                if (tutorialConfiguration.Id == tutorialId)
                {
                    UnlockTutorial(tutorialId);
                    Baking.GUI.PhoneUI.PhoneController.Me.ForceShowPhone();
                    Baking.GUI.PhoneUI.PhoneController.Me
                        .ForceOpenApp<Sushi.GUI.Phone.Tutorial.TutorialApp, Sushi.GUI.Phone.Tutorial.TutorialAppView>();
                    Baking.GUI.PhoneUI.PhoneController.Me
                        .GetView<Sushi.GUI.Phone.Tutorial.TutorialAppView>().ShowFullView(tutorialConfiguration);
                    return;
                }
            }
        }
    }
}
