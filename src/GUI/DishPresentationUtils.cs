/*
 * Turns a requirements check result into the player-facing texts of a dish screen. Each method
 * walks every requirement type, keeps only those that were checked, and splits them by whether the
 * check failed. Each kept type is mapped to a loc id from the evaluation strings config, and types
 * with no configured loc id are left out. The first two methods return localized strings in enum
 * order, and the third appends raw loc ids to a caller's list.
 */
using System;
using System.Collections.Generic;
using Sushi.Configuration;
using Sushi.DishEvaluation;
using UnityEngine.Pool;

namespace Sushi.GUI {
    public static class DishPresentationUtils {
        /// <summary>
        /// Read once, so every call walks the same types in ascending enum value order.
        /// </summary>
        private static readonly RequirementType[] RequirementTypes = (RequirementType[])Enum.GetValues( typeof( RequirementType ) );

        public static string[] GetPassedRequirementsStrings( RequirementsData requirementsData ) {
            List<string> resultList = CollectionPool<List<string>, string>.Get();

            SushiDishEvaluationStrings configStrings = Game.Configurations.Sushi.DishEvaluation.Strings;
            foreach ( RequirementType requirementType in RequirementTypes ) {
                // Unchecked requirements appear in neither the passed list nor the failed list.
                if ( requirementsData.RequirementWasChecked( requirementType ) ) {
                    bool requirementPassed = !requirementsData.RequirementCheckFailed( requirementType );
                    if ( requirementPassed ) {
                        string locId;
                        if ( configStrings.TryGetPassedRequirementLocId( requirementType, out locId ) ) {
                            resultList.Add( Localization.Get( locId ) );
                        }
                    }
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Mirror of the passed variant, with the same order and filters but keeping only failed
        /// checks.
        /// </summary>
        public static string[] GetFailedRequirementsStrings( RequirementsData requirementsData ) {
            List<string> resultList = CollectionPool<List<string>, string>.Get();

            SushiDishEvaluationStrings configStrings = Game.Configurations.Sushi.DishEvaluation.Strings;
            foreach ( RequirementType requirementType in RequirementTypes ) {
                if ( requirementsData.RequirementWasChecked( requirementType ) ) {
                    bool requirementFailed = requirementsData.RequirementCheckFailed( requirementType );
                    if ( requirementFailed ) {
                        string locId;
                        if ( configStrings.TryGetFailedRequirementLocId( requirementType, out locId ) ) {
                            resultList.Add( Localization.Get( locId ) );
                        }
                    }
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Appends without clearing, so ids gathered for several elements build up in one list, and
        /// duplicates are kept.
        /// </summary>
        public static void GetFailedRequirementsLocIds( List<string> targetList, RequirementsData requirementsData ) {
            SushiDishEvaluationStrings configStrings = Game.Configurations.Sushi.DishEvaluation.Strings;
            foreach ( RequirementType requirementType in RequirementTypes ) {
                if ( requirementsData.RequirementWasChecked( requirementType ) ) {
                    bool requirementFailed = requirementsData.RequirementCheckFailed( requirementType );
                    if ( requirementFailed ) {
                        string locId;
                        if ( configStrings.TryGetFailedRequirementLocId( requirementType, out locId ) ) {
                            targetList.Add( locId );
                        }
                    }
                }
            }
        }
    }
}
