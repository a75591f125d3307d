/*
 * Fills each contact tile by passing its FishermanTileData to the tile's SetData.
 */
using CS.GUI;
using UnityEngine;

namespace Sushi.GUI.Phone.Contacts
{
	[System.Serializable]
	public class GUIFishermanTileList : UIContentPanel<SushiContactsAppView, GUIFishermanTile, FishermanTileData>
	{
		protected override void SetData(GUIFishermanTile uiElement, FishermanTileData dataElement)
		{
			uiElement.SetData(dataElement);
		}
	}
}
