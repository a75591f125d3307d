/*
 * Shows one product row of a dish breakdown: the name loc id, mass, icon, and lines of passed and
 * failed requirements. Each requirement list becomes a single rich text string in which every
 * entry is prefixed by a TextMeshPro sprite tag tinted with the good or bad color. A list's parent
 * object is hidden when it has no entries.
 */
using System.Text;
using Pizza.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI {
    public class GUISushiDishProductControl : MonoBehaviour {
        /// <summary>
        /// Shared by every instance, and each build ends with Clear, so the next call always starts
        /// from an empty builder.
        /// </summary>
        private static readonly StringBuilder StrBuilder = new();
        
        [SerializeField] private AutoLocalizedTextMeshProUGUI productNameLabel;
        [SerializeField] private Image productIconImage;
        [SerializeField] private TMP_Text massLabel;
        [SerializeField] private GameObject failedRequirementsParent;
        [SerializeField] private TextMeshProUGUI failedRequirementsLabel;
        [SerializeField] private GameObject passedRequirementsParent;
        [SerializeField] private TextMeshProUGUI passedRequirementsLabel;
        [SerializeField] private Color goodColor;
        [SerializeField] private Color badColor;
        [SerializeField] private int goodIconIndex;
        [SerializeField] private int badIconIndex = 1;

        private string goodColorHex;
        private string badColorHex;

        private void Awake() {
            // RGB only, giving six hex digits with alpha dropped, ready for the color attribute of
            // the sprite tag.
            goodColorHex = ColorUtility.ToHtmlStringRGB( goodColor );
            badColorHex = ColorUtility.ToHtmlStringRGB( badColor );
        }

        public void Show( GUISushiDishProductControlData data ) {
            Show( data.productId, data.productMass, data.productIcon, data.passedRequirementsTexts, data.failedRequirementsTexts );
        }

        public void Show( int productId, int productMass, Sprite productIcon, string[] passedRequirementsTexts, string[] failedRequirementsTexts ) {
            productNameLabel.text = WIUtils.TemporalSingleton<ProductsManager>.Me.GetProductGroup( productId ).NameLocId;
            massLabel.text = PresentationUtils.ProductQuantityToString( productMass, ProductQuantityType.GKg, decimals: 0 );
            productIconImage.sprite = productIcon;

            passedRequirementsParent.SetActive( passedRequirementsTexts.Length != 0 );
            failedRequirementsParent.SetActive( failedRequirementsTexts.Length != 0 );

            passedRequirementsLabel.text = GetRequirementsString( passedRequirementsTexts, true );
            failedRequirementsLabel.text = GetRequirementsString( failedRequirementsTexts, false );
        }

        private string GetRequirementsString( string[] requirementsStrings, bool goodIcon ) {
            foreach ( string requirementText in requirementsStrings ) {
                // Example: the texts Fresh and Cold, with goodIconIndex 0 and hex 00FF00, give
                // <sprite=0 color=#00FF00>Fresh <sprite=0 color=#00FF00>Cold once the trailing
                // space is cut.
                StrBuilder.Append( goodIcon ? $"<sprite={goodIconIndex} color=#{goodColorHex}>" : $"<sprite={badIconIndex} color=#{badColorHex}>" );
                StrBuilder.Append( requirementText );
                StrBuilder.Append( ' ' );
            }

            // Drops the last separator space, and an empty list leaves the builder empty and
            // yields an empty string.
            if ( StrBuilder.Length > 0 ) {
                StrBuilder.Remove( StrBuilder.Length - 1, 1 );
            }

            string result = StrBuilder.ToString();
            StrBuilder.Clear();
            return result;
        }
    }
}
