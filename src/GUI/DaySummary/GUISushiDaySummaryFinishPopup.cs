/*
 * A two-button confirm/cancel popup that holds the caller's callbacks between Show and Hide. When
 * autoHide is set, it closes itself after either button has run its callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI.DaySummary
{
    public class GUISushiDaySummaryFinishPopup : MonoBehaviour
    {
#pragma warning disable 0649
        [SerializeField] 
        private Button confirmButton;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private Button cancelButton;
#pragma warning restore 0649
        
#pragma warning disable 0649
        [SerializeField] 
        private bool autoHide;
#pragma warning restore 0649

        private Action confirmCallback;
        private Action cancelCallback;

        public void Show(Action confirmCallback, Action cancelCallback)
        {
            this.confirmCallback = confirmCallback;
            this.cancelCallback = cancelCallback;
            confirmButton.onClick.AddListener(ConfirmButtonOnClick);
            cancelButton.onClick.AddListener(CancelButtonOnClick);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Clearing the callbacks means a click that arrives after Hide invokes nothing, because
        /// both handlers use null-conditional calls; the listeners that Show added are removed.
        /// </summary>
        public void Hide()
        {
            confirmCallback = null;
            cancelCallback = null;
            confirmButton.onClick.RemoveListener(ConfirmButtonOnClick);
            cancelButton.onClick.RemoveListener(CancelButtonOnClick);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The callback runs before the auto-hide, while the popup is still active and its
        /// callbacks are still set.
        /// </summary>
        private void ConfirmButtonOnClick()
        {
            confirmCallback?.Invoke();
            if (autoHide)
            {
                Hide();
            }
        }

        private void CancelButtonOnClick()
        {
            cancelCallback?.Invoke();
            if (autoHide)
            {
                Hide();
            }
        }
    }
}
