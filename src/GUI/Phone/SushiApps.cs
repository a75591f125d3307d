/*
 * The sushi apps on the phone. Each opens like any phone app and raises OnOpen.
 */
using Baking.GUI.PhoneUI;

namespace Sushi.GUI.Phone
{
    public class SushiMobileApp : MobileApp
    {
    }

    public class SushiContactsApp : SushiMobileApp
    {
    }

    public class SushiPerksApp : SushiMobileApp
    {
    }

    public class SushiShopApp : SushiMobileApp
    {
    }

    public class SushiRecipesApp : SushiMobileApp
    {
    }
}
