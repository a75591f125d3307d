/*
 * A tutorial category set in the inspector, whose localization id is built from its numeric id;
 * for example, id 3 gives DLC_Sushi_Tutorial_Category_3.
 */
using System;
using UnityEngine;

namespace Sushi.Tutorial
{
    [Serializable]
    public class TutorialCategory
    {
#pragma warning disable 0649
        [SerializeField] 
        private string editorName;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private int id;
#pragma warning restore 0649

        public int Id => id;
        public string EditorName => editorName;
        public string LocalizationId => GetLocId(id);

        public static string GetLocId(int id)
        {
            return $"DLC_Sushi_Tutorial_Category_{id}";
        }
    }
}
