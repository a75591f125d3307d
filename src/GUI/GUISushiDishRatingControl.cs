/*
 * Displays a dish rating as a sprite, a tint and a loc id chosen from a configured list of
 * records. A score is first mapped to a rating through the dish evaluation config. The record used
 * is the last one whose rating is at or below the given rating.
 */
using System;
using System.Collections.Generic;
using Sushi.Configuration;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI {
    public class GUISushiDishRatingControl : MonoBehaviour {
        [SerializeField] private List<Record> records = new();
        [SerializeField] private Image image;
        [SerializeField] private AutoLocalizedTextMeshProUGUI label;

        public void Show( float score ) {
            SushiDishEvaluationConfigurationData configData = Game.Configurations.Sushi.DishEvaluation.ConfigData;
            DishRating rating = configData.GetCustomerRating( score );
            
            Show( rating );
        }

        public void Show( DishRating rating ) {
            // Scanning from the end assumes the records are in ascending rating order: with
            // records for a low, a mid and a high rating, a mid rating skips the high record and
            // uses the mid one. If no record qualifies, the display is left unchanged.
            for ( int i = records.Count - 1; i >= 0; i-- ) {
                Record record = records[i];
                if ( rating >= record.DishRating ) {
                    image.sprite = record.RatingSprite;
                    image.color = record.RatingColor;
                    label.text = record.RatingLocId;
                    break;
                }
            }
        }

        #region NESTED

        [Serializable]
        private class Record {
            [SerializeField] private DishRating dishRating;
            [SerializeField] private Sprite ratingSprite;
            [SerializeField] private Color ratingColor;
            [SerializeField] private string ratingLocId;

            public DishRating DishRating => dishRating;
            public Sprite RatingSprite => ratingSprite;
            public Color RatingColor => ratingColor;
            public string RatingLocId => ratingLocId;
        }

        #endregion
    }
}
