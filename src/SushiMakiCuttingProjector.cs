/*
 * Lays out three projectors in a row along local x so that the left and right pieces keep their
 * own width and the middle piece stretches to fill whatever width is left. All three start
 * disabled in Awake and are switched together by SetActive. SetWidth is called with the total
 * width wanted and repositions the middle and right pieces relative to the left one, which never
 * moves.
 */
using LanleTix;
using UnityEngine;

namespace Sushi
{
    public class SushiMakiCuttingProjector : MonoBehaviour
    {
        #region Variables

        [SerializeField] private Projector leftProjector;
        [SerializeField] private Projector middleProjector;
        [SerializeField] private Projector rightProjector;

        #endregion

        #region Unity lifecycle

        private void Awake()
        {
            SetActive(false);
        }

        #endregion

        #region Public methods

        public void SetActive(bool value)
        {
            leftProjector.enabled = value;
            middleProjector.enabled = value;
            rightProjector.enabled = value;
        }

        public void SetWidth(float meters)
        {
            float leftWidth = leftProjector.orthographicSize * leftProjector.aspectRatio;
            float rightWidth = rightProjector.orthographicSize * rightProjector.aspectRatio;

            float remainingWidth = meters - (leftWidth + rightWidth);

            // When the two ends alone are wider than the requested total, the middle collapses to
            // zero width instead of getting a negative aspect ratio.
            if (remainingWidth < 0.0f)
            {
                remainingWidth = 0.0f;
            }

            // Middle width is 2 × orthographicSize × aspectRatio, so this aspect makes it exactly
            // remainingWidth. Example: meters 1.0, end widths 0.1 each, middle size 0.05, giving
            // remaining 0.8 and aspect 0.8 / 0.1 = 8.
            middleProjector.aspectRatio = remainingWidth / (2.0f * middleProjector.orthographicSize);

            Transform leftTransform = leftProjector.transform;

            float lastPosition = leftTransform.localPosition.x + leftWidth;

            Transform middleTransform = middleProjector.transform;

            Transform rightTransform = rightProjector.transform;

            // Centre of the gap between the left piece's right edge and the right piece, so
            // lastPosition + remainingWidth / 2.
            float midPosition = (lastPosition + lastPosition + remainingWidth) / 2.0f;

            middleTransform.localPosition = middleTransform.localPosition.With(x: midPosition);

            rightTransform.localPosition =
                rightTransform.localPosition.With(x: lastPosition + remainingWidth + rightWidth);
        }

        #endregion
    }
}
