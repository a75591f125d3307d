/*
 * Interface widgets: a button with visual presets that reports its selection state, a resource
 * counter that can flash when there is not enough, a tab bar, and the subtitle entry interface.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CS.GUI
{
    public enum SelectionState
    {
        Normal,
        Highlighted,
        Pressed,
        Selected,
        Disabled,
    }

    /// <summary>
    /// A button whose look is picked from its presets by index, and whose selection state changes
    /// are announced.
    /// </summary>
    public class ExtendableButton : Button
    {
        [SerializeField] private List<ColorBlock> presets = new List<ColorBlock>();
        [SerializeField] private Image targetImage;

        public event Action<bool> SelectionStateChanged;

        public int CurrentPreset { get; private set; }
        public CS.GUI.SelectionState CurrentSelectionState { get; private set; }

        public void SetPreset(int index, bool instant = false)
        {
            CurrentPreset = index;
            if (targetImage != null && index < presets.Count)
            {
                targetImage.color = presets[index].normalColor;
            }
        }

        protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);
            CurrentSelectionState = (CS.GUI.SelectionState) state;
            SelectionStateChanged?.Invoke(instant);
        }

        [Serializable]
        public class ColorBlock
        {
            public Color normalColor = Color.white;
        }
    }

    public class GUIResourceCount : MonoBehaviour
    {
        private static readonly int InsufficientHash = Animator.StringToHash("Insufficient");

        [SerializeField] private TMP_Text countLabel;
        [SerializeField] private Animator animator;

        public int Count { get; private set; }

        public void SetCount(int count)
        {
            Count = count;
            countLabel.text = count.ToString();
        }

        public void AnimateInsufficient()
        {
            animator.SetTrigger(InsufficientHash);
        }
    }

    /// <summary>
    /// A row of tab buttons; one is selected at a time, and a click or SelectNext / SelectPrevious
    /// changes it. With loop set, the selection wraps around the ends. A hidden tab is not selected.
    /// </summary>
    public class GenericTabs : MonoBehaviour
    {
        [SerializeField] private List<Button> tabButtons = new List<Button>();

        public event Action SelectedChanged;

        public int SelectedIndex { get; private set; }

        private void Awake()
        {
            for (int i = 0; i < tabButtons.Count; i++)
            {
                int index = i;
                tabButtons[i].onClick.AddListener(() => Select(index));
            }
        }

        public void Select(int index)
        {
            if (index != SelectedIndex && index >= 0 && index < tabButtons.Count && tabButtons[index].gameObject.activeSelf)
            {
                SelectedIndex = index;
                SelectedChanged?.Invoke();
            }
        }

        public void SelectNext(bool loop)
        {
            Select(SelectedIndex + 1 < tabButtons.Count ? SelectedIndex + 1 : loop ? 0 : SelectedIndex);
        }

        public void SelectPrevious(bool loop)
        {
            Select(SelectedIndex > 0 ? SelectedIndex - 1 : loop ? tabButtons.Count - 1 : SelectedIndex);
        }
    }

    public interface ISubtitleEntry
    {
        string LocId { get; }
        float AppearanceTime { get; }
        float Duration { get; }
        bool HasCustomPosition { get; }
        float CustomPivot { get; }
        float CustomPosition { get; }
    }

    /// <summary>
    /// Moves gamepad selection in a scroll view: with nothing selected inside it, its first item
    /// is selected. Returns what is selected.
    /// </summary>
    public static class GUIJoystickScrollViewUpdater
    {
        public static GameObject UpdateSelected(DSV.DynamicScrollView scrollView)
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null)
            {
                return null;
            }

            GameObject selected = eventSystem.currentSelectedGameObject;
            if ((selected == null || !scrollView.Contains(selected)) && scrollView.Items.Count > 0)
            {
                eventSystem.SetSelectedGameObject(scrollView.Items[0].gameObject);
            }

            return eventSystem.currentSelectedGameObject;
        }
    }
}
