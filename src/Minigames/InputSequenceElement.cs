/*
 * Serialized data for one prompt: the input it expects and the time, counted from the minigame's
 * Start, at which it is due.
 */
using System;
using UnityEngine;

namespace Sushi.Minigames {
    [Serializable]
    public class InputSequenceElement {
        [SerializeField] private InputSequenceInputData inputData;
        [SerializeField] private float activationTime;

        public InputSequenceInputData InputData => inputData;
        public float ActivationTime => activationTime;
    }
}
