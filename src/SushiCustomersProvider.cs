/*
 * Supplies guests and their ways: customers are made from the scene's customer templates by prefab
 * id and handed back when done; movement setups pair a spawn point with a final destination; and
 * the points-of-interest chains are the walks that passers-by take, one at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sushi
{
    public class SushiCustomersProvider : MonoBehaviour
    {
        [SerializeField] private List<SushiCustomer> customerTemplates = new List<SushiCustomer>();
        [SerializeField] private List<Transform> spawnPoints = new List<Transform>();
        [SerializeField] private List<Transform> finalDestinations = new List<Transform>();
        [SerializeField] private List<PointsOfInterestsChain> pointsOfInterestsChains = new List<PointsOfInterestsChain>();

        public IReadOnlyList<PointsOfInterestsChain> PointsOfInterestsChains => pointsOfInterestsChains;

        public SushiCustomer GetCustomer(string prefabId)
        {
            SushiCustomer template = customerTemplates.Find(x => x.PrefabId == prefabId);
            if (template == null)
            {
                throw new InvalidOperationException($"No customer with prefab id {prefabId}.");
            }

            return Instantiate(template);
        }

        public SushiCustomer GetRandomCustomer()
        {
            return GetCustomer(customerTemplates[UnityEngine.Random.Range(0, customerTemplates.Count)].PrefabId);
        }

        public void DisposeOfCustomer(SushiCustomer customer)
        {
            Destroy(customer.gameObject);
        }

        public (Vector3 spawnPoint, Vector3 finalDestination) GetRandomMovementSetup()
        {
            return (spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)].position,
                finalDestinations[UnityEngine.Random.Range(0, finalDestinations.Count)].position);
        }

        [Serializable]
        public class PointsOfInterestsChain
        {
            [SerializeField] private string type;
            [SerializeField] private List<Transform> points = new List<Transform>();

            public string Type => type;
            public IReadOnlyList<Transform> Points => points;
            public bool IsOccupied { get; set; }
        }
    }
}
