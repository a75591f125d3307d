/*
 * Sizes a pill-shaped bar around its content. The height comes from the content's preferred height
 * plus heightOffset, but is never below minHeight. Each side cap's width is that height times
 * ratio, and the middle takes the remaining width. All of the work runs in SetLayoutHorizontal
 * when Unity's layout system rebuilds, including in edit mode. The tracker marks every property it
 * sets as driven, and clearing it releases them on disable or before the next pass.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LanleTix;

namespace Sushi.GUI.Phone.Gacha
{
	[ExecuteAlways]
	public class RoundedLayoutGroup : UIBehaviour, ILayoutSelfController, ILayoutGroup
	{
		[SerializeField] private float ratio = 0.5f;
		[SerializeField, NotNull] private RectTransform[] sides;
		[SerializeField] private RectTransform middle;
		[SerializeField, NotNull] private RectTransform contentObject;
		[SerializeField] private float minHeight;
		[SerializeField] private float heightOffset;
		[SerializeField] private bool forceExpandContent;

		private DrivenRectTransformTracker tracker;

		protected override void OnEnable()
		{
			base.OnEnable();
			SetDirty();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			tracker.Clear();
			SetDirty();
		}

		private void SetupLayout()
		{
			// Cleared first so only the properties set in this pass stay driven.
			tracker.Clear();

			if (contentObject == null || !contentObject.TryGetComponent(out RectTransform content))
			{
				return;
			}

			var transform = (RectTransform) base.transform;

			var contentHeight = LayoutUtility.GetPreferredHeight(content);
			// Example: minHeight 80, preferred content height 50 and offset 20 give max(80, 70) =
			// 80; with ratio 0.5 each side is 40 wide.
			var verticalSize = Mathf.Max(minHeight, contentHeight + heightOffset);

			// With forceExpandContent the content fills the whole bar height; otherwise it keeps
			// its preferred height.
			contentObject.SetSizeWithCurrentAnchors(
				RectTransform.Axis.Vertical,
				forceExpandContent ? verticalSize : contentHeight);

			tracker.Add(this, contentObject, DrivenTransformProperties.SizeDeltaY);

			transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, verticalSize);
			tracker.Add(this, transform, DrivenTransformProperties.SizeDeltaY);

			foreach (var side in sides)
			{
				side.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, verticalSize * ratio);
				tracker.Add(this, side, DrivenTransformProperties.SizeDeltaX);
			}

			if (middle != null)
			{
				// The middle gets the bar width minus both side caps, for example 300 - 80 * 0.5 *
				// 2 = 220.
				middle.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, transform.rect.width - verticalSize * ratio * 2);
				tracker.Add(this, middle, DrivenTransformProperties.SizeDeltaX);
			}
		}

		#region ILayoutController API

		public void SetLayoutHorizontal()
		{
			SetupLayout();
		}

		/// <summary>
		/// Intentionally empty: the horizontal pass already sets every size.
		/// </summary>
		public void SetLayoutVertical()
		{
		}

		#endregion

		private void SetDirty()
		{
			if (!IsActive())
			{
				return;
			}

			// Only active objects request a rebuild.
			LayoutRebuilder.MarkLayoutForRebuild((RectTransform) transform);
		}
	}
}
