/*
 * The phone as its prefab holds it: a hidden window with the sushi apps and their views, wired as
 * the engine wires a prefab's serialized fields when it is instantiated. The kitchen's phone button
 * shows the window and hides it when it shows; on the window a plain button opens each app.
 */
using System.Collections.Generic;
using Baking.GUI.PhoneUI;
using CS.GUI;
using Sushi.GUI.Phone.Gacha;
using Sushi.GUI.Phone.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI.Phone
{
    public static partial class PhonePrefab
    {
        public static PhoneController Create()
        {
            var phoneObject = new GameObject("Phone");
            phoneObject.SetActive(false);
            GameObject window = Child(phoneObject, "Window");
            window.SetActive(false);

            var gacha = App<SushiGachaApp>(window);
            EngineHost.SetField(gacha, "tabs", Child(gacha.gameObject, "Tabs").AddComponent<GenericTabs>());
            var contacts = App<SushiContactsApp>(window);
            var recipes = App<SushiRecipesApp>(window);
            var tutorial = App<TutorialApp>(window);
            var perks = App<SushiPerksApp>(window);
            var shop = App<SushiShopApp>(window);
            BuildGachaViews(gacha);
            BuildContactsViews(contacts);
            BuildRecipesViews(recipes);
            BuildTutorialViews(tutorial);

            var phone = phoneObject.AddComponent<PhoneController>();
            EngineHost.SetField(phone, "window", window);
            EngineHost.SetField(phone, "apps", new List<MobileApp>
            {
                gacha,
                contacts,
                perks,
                shop,
                recipes,
                tutorial,
            });
            Widget<Button>(phone, "PhoneButton").onClick.AddListener(() =>
            {
                if (phone.Active)
                {
                    phone.HideWindow();
                }
                else
                {
                    phone.ForceShowPhone();
                }
            });
            foreach (var app in new MobileApp[] { tutorial, gacha, contacts, perks, shop })
            {
                Widget<Button>(window.transform, app.name + "Button").onClick.AddListener(() => phone.OpenApp(app));
            }

            phoneObject.SetActive(true);
            return phone;
        }

        // Each app's views are built by its own part of this class (PhonePrefab.<App>.cs).
        static partial void BuildGachaViews(SushiGachaApp app);
        static partial void BuildContactsViews(SushiContactsApp app);
        static partial void BuildRecipesViews(SushiRecipesApp app);
        static partial void BuildTutorialViews(TutorialApp app);

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static T App<T>(GameObject window) where T : MobileApp
        {
            GameObject appObject = Child(window, typeof(T).Name);
            appObject.SetActive(false);
            return appObject.AddComponent<T>();
        }
    }
}
