/*
 * Drives the slicing machine's feedback from its CuttingStarted and CuttingEnded events: the
 * cutting sound, the start button's emission colour, and a mm:ss countdown text refreshed every
 * frame by a coroutine on the shared Game.Coroutines runner.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi
{
    public class SushiCuttingMachineVisuals : MonoBehaviour
    {
        [SerializeField] private SushiCuttingMachine owner;
        [SerializeField] private Text timeText;
        [SerializeField] private float indicatorAnimationDuration = 0.1f;
        [SerializeField] private MeshRenderer buttonRenderer;
        [SerializeField] private string cuttingSound = "cutter_sound";

        private Coroutine timerUpdateCoroutine;
        
        public void Init()
        {
            owner.CuttingStarted += OwnerOnCuttingStarted;
            owner.CuttingEnded += OwnerOnCuttingEnded;
        }
        
        /// <summary>
        /// The timer coroutine runs on Game.Coroutines rather than on this object, so it must be
        /// stopped here explicitly.
        /// </summary>
        public void Deinit()
        {
            owner.CuttingStarted -= OwnerOnCuttingStarted;
            owner.CuttingEnded -= OwnerOnCuttingEnded;

            if (timerUpdateCoroutine != null)
            {
                Game.Coroutines.StopCoroutine(timerUpdateCoroutine);
            }
        }
        
        private void OwnerOnCuttingStarted()
        {
            MasterAudio.PlaySoundAndForget(cuttingSound);
            buttonRenderer.material.DOColor(Color.white, "_EmissionColor", indicatorAnimationDuration);
            // The handle is kept so that the end handler and Deinit can stop this endless loop.
            timerUpdateCoroutine = Game.Coroutines.StartCoroutine(TimerUpdateRoutine());
        }
        
        private void OwnerOnCuttingEnded()
        {
            MasterAudio.StopAllOfSound(cuttingSound);
            buttonRenderer.material.DOColor(Color.black, "_EmissionColor", indicatorAnimationDuration);

            Game.Coroutines.StopCoroutine(timerUpdateCoroutine);

            UpdateTimeText();   
        }
        
        private IEnumerator TimerUpdateRoutine()
        {
            while (true)
            {
                UpdateTimeText();
                yield return null;
            }
        }

        /// <summary>
        /// Rounds the remaining seconds up and prints them as mm:ss. For example, 2.3 s becomes 3
        /// and shows 00:03, and 75 s shows 01:15.
        /// </summary>
        private void UpdateTimeText()
        {
            float workingTime = Mathf.Clamp(owner.WorkingRemainingTime, 0, owner.WorkingRemainingTime);
            
            int totalSeconds = Mathf.CeilToInt(workingTime);
            int minutes = totalSeconds / 60;
            int seconds = totalSeconds - (minutes * 60);
            
            timeText.text  = minutes.ToString("D2") + ":" + seconds.ToString("D2");
        }
    }    
}
