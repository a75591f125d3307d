/*
 * The contacts app's view: a tile per fish supplier and the mastery progress bar.
 */
using System;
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
            throw new NotImplementedException("The contacts app is issue 14.");
        }
    }
}
