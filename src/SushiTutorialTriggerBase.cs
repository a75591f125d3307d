/*
 * Scriptable-object tutorial trigger. A subclass's Register subscribes handlers to gameplay
 * events, and each handler calls OnEventRaised when its condition is met. OnEventRaised plays the
 * tutorial video through the current sushi game service and then calls Unregister, so each
 * registration shows the tutorial at most once.
 */
using Game;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Base class for scriptable objects used to show specific tutorials.
    /// </summary>
    public abstract class SushiTutorialTriggerBase : ScriptableObject
    {
        protected const string MENU_BASE_PATH = "Sushi/TutorialTriggers/";
        /// <summary>
        /// Default asset location and menu path combined into each subclass's CreateAssetMenu
        /// attribute.
        /// </summary>
        protected const string FILE_BASE_PATH = "Assets/DLC_Sushi/Data/TutorialTriggers/";
        
        [SerializeField] protected int tutorialId;

        public abstract void Register();

        public abstract void Unregister();

        public int TutorialId => tutorialId;

        protected void OnEventRaised()
        {
            Game.CurrentSushiGameService.Tutorial.PlayTutorialVideo(TutorialId);
            Unregister();
        }
        
        /// <summary>
        /// Same as the parameterless overload, but plays the given ID instead of tutorialId.
        /// </summary>
        protected void OnEventRaised(int correctActionTutorialId)
        {
            Game.CurrentSushiGameService.Tutorial.PlayTutorialVideo(correctActionTutorialId);
            Unregister();
        }
    }
}
