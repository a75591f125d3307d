/*
 * The contacts app's view: a tile per fish supplier and the mastery progress bar, both filled
 * each time the view shows.
 */
using System.Linq;
using Baking.GUI.PhoneUI;
using UnityEngine;

namespace Sushi.GUI.Phone.Contacts
{
    public class SushiContactsAppView : MobileAppView
    {
        [SerializeField] private GUIFishermanTileList tileList;
        [SerializeField] private GUIMasteryProgressBar progressBar;

        protected override void OnShowView()
        {
            base.OnShowView();
            var suppliers = Game.Configurations.Sushi.Progression.Suppliers;
            tileList.UpdateView(suppliers.Select(x => new FishermanTileData(x, null, x.ProductId)).ToList());
            progressBar.UpdateState();
        }
    }
}
