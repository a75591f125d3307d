/*
 * Immutable bundle of what a dish summary shows: header and customer-type loc ids, experience and
 * money rewards, an optional duration, the dish sprite, and the evaluation whose score drives the
 * rating.
 */
using JetBrains.Annotations;
using Sushi.DishEvaluation;
using UnityEngine;

namespace Sushi.GUI {
    [UsedImplicitly]
    public class DishInfoData {
        public string HeaderLocId { get; }
        public string CustomerTypeLocId { get; }
        public int ExpReward { get; }
        public int MoneyReward { get; }
        /// <summary>
        /// Null when there is no duration to show, in which case the basic info panel hides its
        /// duration label.
        /// </summary>
        public int? Duration { get; }
        public Sprite DishSprite { get; }
        public DishEvaluationData DishEvaluationData { get; }
        
        public DishInfoData( string headerLocId, string customerTypeLocId, int expReward, int moneyReward, int? duration, Sprite dishSprite, DishEvaluationData dishEvaluationData ) {
            HeaderLocId = headerLocId;
            CustomerTypeLocId = customerTypeLocId;
            ExpReward = expReward;
            MoneyReward = moneyReward;
            Duration = duration;
            DishSprite = dishSprite;
            DishEvaluationData = dishEvaluationData;
        }
    }
}
