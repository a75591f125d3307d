/*
 * The example's guests: a provider with two inactive guest templates (each with a clickable part),
 * spawn points and final destinations beside the kitchen and out of the camera's view, and three
 * points-of-interest chains that passers-by walk around the view; the special and the environment
 * customers controllers; and the bootstrap's provider field.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sushi.Example
{
    public partial class Kitchen
    {
        public SushiCustomersProvider CustomersProvider { get; private set; }
        public SushiSpecialCustomersController SpecialCustomers { get; private set; }
        public SushiEnvironmentCustomerController EnvironmentCustomers { get; private set; }

        partial void BuildCustomers()
        {
            // The provider sits at the origin with no collider, so the pointer never hits it; the
            // guest templates and every customer point below are parented under it.
            CustomersProvider = Add<SushiCustomersProvider>("CustomersProvider", Vector3.zero, collider: false);
            var templates = new List<SushiCustomer>();
            foreach (string prefabId in new[] { "Guest1", "Guest2" })
            {
                // Each template is placed 50 units below the counter and made inactive on its own,
                // so it stays asleep when Build later activates the kitchen root.
                var template = Add<SushiCustomer>(prefabId, new Vector3(0f, -50f, 0f), CustomersProvider.transform, false);
                template.gameObject.SetActive(false);
                Wire(template, "prefabId", prefabId);
                // The clickable part is a child one unit above its template and keeps the default
                // box collider, so it is the part the pointer can hit.
                Wire(template, "sushiCustomerClickable", Add<SushiCustomerClickable>("Clickable", new Vector3(0f, -49f, 0f), template.transform));
                templates.Add(template);
            }

            Wire(CustomersProvider, "customerTemplates", templates);
            // Points makes new objects on each call, so spawn points and final destinations are
            // separate transforms even though both lists hold the same two positions, x -14 and 14
            // at z -8.
            Wire(CustomersProvider, "spawnPoints", Points(new Vector3(-14f, 0f, -8f), new Vector3(14f, 0f, -8f)));
            Wire(CustomersProvider, "finalDestinations", Points(new Vector3(-14f, 0f, -8f), new Vector3(14f, 0f, -8f)));
            // These are the corners of a 24 by 16 rectangle around the counter; Street and Market
            // walk the same four corners in opposite orders, while Harbour is a single point at z
            // -14.
            Vector3 southWest = new Vector3(-12f, 0f, -8f), northWest = new Vector3(-12f, 0f, 8f);
            Vector3 northEast = new Vector3(12f, 0f, 8f), southEast = new Vector3(12f, 0f, -8f);
            Wire(CustomersProvider, "pointsOfInterestsChains", new List<SushiCustomersProvider.PointsOfInterestsChain>
            {
                Chain("Street", southWest, northWest, northEast, southEast),
                Chain("Market", southEast, northEast, northWest, southWest),
                Chain("Harbour", new Vector3(0f, 0f, -14f)),
            });

            SpecialCustomers = Add<SushiSpecialCustomersController>("SpecialCustomers", Vector3.zero, collider: false);
            Wire(SpecialCustomers, "uniqueId", 1);
            EnvironmentCustomers = Add<SushiEnvironmentCustomerController>("EnvironmentCustomers", Vector3.zero, collider: false);
            Wire(EnvironmentCustomers, "uniqueId", 2);
            Wire(Bootstrap, "customersProvider", CustomersProvider);
        }

        private List<Transform> Points(params Vector3[] positions)
        {
            return positions.Select(x => Add<Transform>("CustomerPoint", x, CustomersProvider.transform, false)).ToList();
        }

        private SushiCustomersProvider.PointsOfInterestsChain Chain(string type, params Vector3[] positions)
        {
            var chain = new SushiCustomersProvider.PointsOfInterestsChain();
            // The chain is a plain object whose fields are set only when the queued wiring runs,
            // after Chain has returned; the provider's list holds this same instance, so those
            // sets still reach it.
            Wire(chain, "type", type);
            Wire(chain, "points", Points(positions));
            return chain;
        }
    }
}
