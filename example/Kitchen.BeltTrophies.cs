/*
 * The example's belt trophies: a row on the shelf at the back of the counter, one per mastery
 * belt that the progression awards, each with its collider and mesh, shown as the scene holds
 * them until the player's belt decides.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sushi.Example
{
    public partial class Kitchen
    {
        public Dictionary<MasteryBelt, SushiBeltReward> BeltTrophies { get; } = new Dictionary<MasteryBelt, SushiBeltReward>();

        partial void BuildBeltTrophies()
        {
            foreach (var belt in new[] { MasteryBelt.White, MasteryBelt.Orange, MasteryBelt.Black })
            {
                var trophy = Add<SushiBeltReward>(belt + "BeltTrophy", new Vector3((int) belt - 4f, 0f, 7f));
                Wire(trophy, "beltType", belt);
                Wire(trophy, "boxCollider", trophy.GetComponent<BoxCollider>());
                Wire(trophy, "meshRenderer", trophy.gameObject.AddComponent<MeshRenderer>());
                BeltTrophies[belt] = trophy;
            }
        }
    }
}
