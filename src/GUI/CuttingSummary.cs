/*
 * Fills the cut counter labels of the cutting summary: successes and failures among the cuts done
 * so far, and cuts done out of the total.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Sushi.GUI {
    [Serializable]
    public class CuttingSummary {
        [SerializeField] private TMP_Text cutCountLabel;
        [SerializeField] private TMP_Text failedCutsLabel;
        [SerializeField] private TMP_Text successfulCutsLabel;

        /// <summary>
        /// Only the first executedCutCount entries are read, so the count must not exceed the list:
        /// the values true, false, true, true with 3 of 5 give 2 successes, 1 failure and 3/5.
        /// </summary>
        public void Refresh( IReadOnlyList<bool> successValues, int executedCutCount, int totalCutCount ) {
            int successCount = 0;
            int failCount = 0;
            
            for ( int i = 0; i < executedCutCount; i++ ) {
                bool success = successValues[i];
                if ( success ) {
                    successCount++;
                }
                else {
                    failCount++;
                }
            }
            
            successfulCutsLabel.text = successCount.ToString();
            failedCutsLabel.text = failCount.ToString();
            Refresh( executedCutCount, totalCutCount );
        }
        
        /// <summary>
        /// Updates only the count label and leaves the success and fail labels as they were.
        /// </summary>
        public void Refresh( int executedCutCount, int totalCutCount ) {
            cutCountLabel.text = $"{executedCutCount}/{totalCutCount}";
        }
    }
}
