/*
 * Parts of the day summary: the summary canvas, which opens the main view when a day ends and closes
 * the day through the finish popup; the common info panel (the day and its money); and a row of the
 * served dishes list, which reports a click on it and shows whether it is selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI.DaySummary
{
    /// <summary>
    /// At the end of a day the main view opens for that day. Its finish button asks through the
    /// popup, whose confirm closes the summary and starts the next day; cancel keeps the summary.
    /// </summary>
    public class GUISushiDaySummaryCanvas : MonoBehaviour
    {
        [SerializeField] private GUISushiDaySummaryMainView mainView;
        [SerializeField] private Button finishButton;
        [SerializeField] private GUISushiDaySummaryFinishPopup finishPopup;

        private static DayFlow DayFlow => Game.CurrentSushiGameService.DayFlow;

        private void Start()
        {
            DayFlow.DayEnded += OnDayEnded;
            finishButton.onClick.AddListener(() => finishPopup.Show(FinishDay, null));
        }

        private void OnDestroy()
        {
            DayFlow.DayEnded -= OnDayEnded;
        }

        private void OnDayEnded()
        {
            mainView.gameObject.SetActive(true);
            mainView.Show(DayFlow.CurrentDay);
        }

        private void FinishDay()
        {
            mainView.gameObject.SetActive(false);
            DayFlow.StartNextDay();
        }
    }

    public class GUISushiDaySummaryCommonInfo : MonoBehaviour
    {
        [SerializeField] private GUISushiDaySummaryMoneyInfo moneyInfo;
        [SerializeField] private TMPro.TMP_Text dayLabel;

        public void Refresh(int day)
        {
            dayLabel.text = day.ToString();
            moneyInfo.Refresh(Game.CurrentSushiGameService.DataArchive.GetDayData(day));
        }
    }

    public class GUISushiDaySummaryDishControl : MonoBehaviour
    {
        [SerializeField] private Button selectButton;
        [SerializeField] private AutoLocalizedTextMeshProUGUI nameLabel;
        [SerializeField] private AutoLocalizedTextMeshProUGUI customerTypeLabel;
        [SerializeField] private GameObject selectedMarker;

        public event Action<GUISushiDaySummaryDishControl> SelectTriggered;

        public DishInfoData Data { get; private set; }
        public bool IsSelected { get; private set; }

        private void Awake()
        {
            selectButton.onClick.AddListener(() => SelectTriggered?.Invoke(this));
        }

        public void Show(DishInfoData data)
        {
            Data = data;
            nameLabel.text = data.HeaderLocId;
            customerTypeLabel.text = data.CustomerTypeLocId;
        }

        public void SetSelected(bool selected)
        {
            IsSelected = selected;
            selectedMarker.SetActive(selected);
        }
    }
}
