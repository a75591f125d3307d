/*
 * Asset holding an input sequence and its tuning values, created from the editor's asset menu and
 * exposed through read-only properties.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sushi.Minigames {
    [CreateAssetMenu( fileName = "InputSequenceMinigameConfig", menuName = "Sushi/Input Sequence Minigame Config" )]
    public class InputSequenceMinigameConfig : ScriptableObject {
        [SerializeField] private List<InputSequenceElement> sequence;
        /// <summary>
        /// Half-width of the window around each activation time, in the same time units as the
        /// prompts.
        /// </summary>
        [SerializeField] private float inputActivationTimeMargin;
        [SerializeField] private float directionInputAngleAccuracy;
        [SerializeField] private int allowedFailCount;

        public List<InputSequenceElement> Sequence => sequence;
        public float InputActivationTimeMargin => inputActivationTimeMargin;
        public float DirectionInputAngleAccuracy => directionInputAngleAccuracy;
        public int AllowedFailCount => allowedFailCount;
    }
}
