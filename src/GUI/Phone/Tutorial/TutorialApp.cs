/*
 * The tutorial app on the phone. Its full view plays one tutorial's video placeholder and shows its
 * subtitles at their times.
 */
using System;
using Sushi.Tutorial;
using Baking.GUI.PhoneUI;

namespace Sushi.GUI.Phone.Tutorial
{
    public class TutorialApp : SushiMobileApp
    {
    }

    public class TutorialAppView : MobileAppView
    {
        public void ShowFullView(TutorialConfiguration configuration)
        {
            throw new NotImplementedException("The tutorial app is issue 15.");
        }
    }
}
