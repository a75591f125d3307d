/*
 * Shows a belt trophy's collider and mesh only once the player has achieved that belt. It
 * refreshes when player stats initialize, when a save is applied and when a belt is awarded. In
 * sandbox mode nothing is subscribed and the scene state is kept.
 */
using Initialization;
using UnityEngine;
using LanleTix;

namespace Sushi
{
    public class SushiBeltReward : MonoBehaviour
    {
        [SerializeField] private MasteryBelt beltType;
        [SerializeField] private BoxCollider boxCollider;
        [SerializeField] private MeshRenderer meshRenderer;
        
        private void Start()
        {
            if (GameManager.Me.IsSandboxMode)
            {
                return;
            }

            CookingSave.SaveApplied += CookingSaveOnSaveApplied;
            Game.CurrentSushiGameService.PlayerStats.BeltAwarded += OnBeltAwarded;
            Game.CurrentSushiGameService.PlayerStats.PerformWhenInitialized(Refresh);
        }
        
        private void OnDestroy()
        {
            CookingSave.SaveApplied -= CookingSaveOnSaveApplied;
            Game.CurrentSushiGameService.PlayerStats.BeltAwarded -= OnBeltAwarded;
        }

        /// <summary>
        /// Reacts only to the first applied save, then unsubscribes.
        /// </summary>
        private void CookingSaveOnSaveApplied()
        {
            CookingSave.SaveApplied -= CookingSaveOnSaveApplied;
            Refresh();
        }

        /// <summary>
        /// An award only ever enables the trophy. After its own belt is awarded the handler
        /// unsubscribes, so later awards are ignored.
        /// </summary>
        private void OnBeltAwarded(MasteryBelt awardedBelt)
        {
            if (awardedBelt == beltType)
            {
                SetBeltElementsEnabled(true);
                Game.CurrentSushiGameService.PlayerStats.BeltAwarded -= OnBeltAwarded;
            }
        }
        
        private void Refresh()
        {
            SushiPlayerStats playerStats = Game.CurrentSushiGameService.PlayerStats;
            // Enabled when IsContainedIn reports this trophy's belt within the achieved belt, and
            // disabled otherwise.
            SetBeltElementsEnabled(beltType.IsContainedIn(playerStats.AchievedBelt));
        }

        private void SetBeltElementsEnabled(bool value)
        {
            boxCollider.enabled = value;
            meshRenderer.enabled = value;
        }
    }    
}
