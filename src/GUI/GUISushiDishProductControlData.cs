/*
 * Immutable input for one product row: product id, mass in whole units, icon, and the passed and
 * failed requirement texts.
 */
using UnityEngine;

namespace Sushi.GUI {
    public class GUISushiDishProductControlData {
        public readonly int productId;
        public readonly int productMass;
        public readonly Sprite productIcon;
        public readonly string[] passedRequirementsTexts;
        public readonly string[] failedRequirementsTexts;

        public GUISushiDishProductControlData( int productId, int productMass, Sprite productIcon, string[] passedRequirementsTexts, string[] failedRequirementsTexts ) {
            this.productId = productId;
            this.productMass = productMass;
            this.productIcon = productIcon;
            // The arrays are kept by reference, so later changes made by the caller show up here.
            this.passedRequirementsTexts = passedRequirementsTexts;
            this.failedRequirementsTexts = failedRequirementsTexts;
        }
    }
}
