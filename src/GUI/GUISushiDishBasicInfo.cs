/*
 * Fills the top panel of a dish summary from a DishInfoData: header and customer labels,
 * experience and money rewards, the optional duration, the dish icon and the rating.
 */
using System;
using CS;
using Pizza.GUI;
using Sushi.DishEvaluation;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI {
    public class GUISushiDishBasicInfo : MonoBehaviour {
        private const string EXP_REWARD_LOC_ID = "DLC_Sushi_dishExpReward";
        
        [SerializeField] private AutoLocalizedTextMeshProUGUI headerLabel;
        [SerializeField] private AutoLocalizedTextMeshProUGUI customerTypeLabel;
        [SerializeField] private TMPro.TMP_Text expRewardLabel;
        [SerializeField] private TMPro.TMP_Text durationLabel;
        [SerializeField] private TMPro.TMP_Text moneyRewardLabel;
        [SerializeField] private Image iconImage;
        [SerializeField] private GUISushiDishRatingControl ratingControl;

        public void FillWithData( DishInfoData data ) {
            // The loc ids go in as given, and these labels are of the auto-localized type.
            headerLabel.text = data.HeaderLocId;
            customerTypeLabel.text = data.CustomerTypeLocId;
            // The localized template receives the reward as its {0} argument.
            expRewardLabel.text = string.Format( Localization.Get( EXP_REWARD_LOC_ID ), data.ExpReward );
            moneyRewardLabel.text = data.MoneyReward.ToString();
            
            // Hidden when there is no duration, though its text is still set and shows zero time.
            durationLabel.gameObject.SetActive( data.Duration.HasValue );
            durationLabel.text = GetTimeText( data.Duration ?? 0 );

            iconImage.sprite = data.DishSprite;
            ratingControl.Show( data.DishEvaluationData.Score );
        }

        /// <summary>
        /// Splits whole seconds into parts: for example, 3725 seconds gives 0 days, 1 hour, 2
        /// minutes and 5 seconds.
        /// </summary>
        private string GetTimeText( int timeInSeconds ) {
            TimeSpan timeSpan = TimeSpan.FromSeconds( timeInSeconds );
            return TimeCounterUI.GetTimeText( timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds );
        }
    }
}
