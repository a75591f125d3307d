/*
 * Marker attributes placed on fields to pick tutorials or tutorial categories in the inspector.
 */
using UnityEngine;

namespace Sushi.Tutorial
{
    public class TutorialSelectorAttribute : PropertyAttribute
    {
    }

    public class TutorialCategorySelectorAttribute : PropertyAttribute
    {
    }
}
