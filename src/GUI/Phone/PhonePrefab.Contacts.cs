/*
 * The contacts app's view as the phone prefab holds it: the tile list with its inactive fisherman
 * tile template (button, labels and images) and the mastery progress bar (images and slider).
 */
using System.Collections.Generic;
using Baking.GUI.PhoneUI;
using CS.GUI;
using Sushi.GUI.Phone.Contacts;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI.Phone
{
    public static partial class PhonePrefab
    {
        /// <summary>
        /// Create calls this once the contacts app object exists. It builds the app's one view
        /// under the app, and View leaves that view inactive.
        /// </summary>
        static partial void BuildContactsViews(SushiContactsApp app)
        {
            var view = View<SushiContactsAppView>(app);
            GameObject viewObject = view.gameObject;
            // Content holds the tile template and is also the parent the tile list spawns its
            // tiles under.
            GameObject content = Child(viewObject, "Content");

            GameObject tileObject = Child(content, "FishermanTile");
            // The template stays inactive so it never shows as a tile itself. Copies made from it
            // by Instantiate start inactive too, until the list activates them.
            tileObject.SetActive(false);
            var tile = tileObject.AddComponent<GUIFishermanTile>();
            // Each string must match the name of a serialized field on GUIFishermanTile. The value
            // put in that field is a component added to the tile or to a named child of it.
            EngineHost.SetField(tile, "button", tileObject.AddComponent<ExtendableButton>());
            EngineHost.SetField(tile, "fishermanName", Child(tileObject, "FishermanName").AddComponent<AutoLocalizedTextMeshProUGUI>());
            EngineHost.SetField(tile, "fishName", Child(tileObject, "FishName").AddComponent<AutoLocalizedTextMeshProUGUI>());
            // For these four images the child object takes the field's own name.
            foreach (string image in new[] { "fishermanImage", "fishImage", "beltImage", "newBadgeNotification" })
            {
                EngineHost.SetField(tile, image, Child(tileObject, image).AddComponent<Image>());
            }

            // The tile list and the progress bar are created with new rather than added as
            // components, then stored in the view's fields. Their own fields are set by name in
            // the same way.
            var tileList = new GUIFishermanTileList();
            // parentBehaviour, template and parent are the names of UIContentPanel's serialized
            // fields.
            EngineHost.SetField(tileList, "parentBehaviour", view);
            EngineHost.SetField(tileList, "template", tile);
            EngineHost.SetField(tileList, "parent", content.transform);
            EngineHost.SetField(view, "tileList", tileList);

            var progressBar = new GUIMasteryProgressBar();
            // The bar's images and its slider are children of the view object itself, not of
            // Content.
            foreach (string image in new[] { "underlayBar", "underlayBarOverlay", "overlayBar" })
            {
                EngineHost.SetField(progressBar, image, Child(viewObject, image).AddComponent<Image>());
            }

            EngineHost.SetField(progressBar, "slider", Child(viewObject, "Slider").AddComponent<Slider>());
            // The slider's value range is given as 0 to 1.
            EngineHost.SetField(progressBar, "sliderMinMax", new Vector2(0f, 1f));
            EngineHost.SetField(view, "progressBar", progressBar);
            // The app gets this view as its only view.
            EngineHost.SetField(app, "views", new List<MobileAppView> { view });
        }
    }
}
