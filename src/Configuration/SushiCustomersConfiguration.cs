/*
 * Customer settings: the watchdog that ends a guest's last walk, the hint loc keys of accepting and
 * declining an order, how long a guest reacts to its dish, the order sets special guests order from,
 * and the random ranges of passers-by's spawn interval and walking speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sushi.Configuration
{
    [Serializable]
    public class SushiCustomersConfiguration
    {
        [SerializeField] private float watchdogTimer;
        [SerializeField] private string acceptActionHintLocKey;
        [SerializeField] private string declineActionHintLocKey;
        [SerializeField] private float reactToOrderTime;
        [SerializeField] private float specialCustomerMovementSpeed;
        [SerializeField] private float orderDuration;
        [SerializeField] private List<SushiOrderSet> orderSets = new List<SushiOrderSet>();
        [SerializeField] private Vector2 environmentCustomerSpawnInterval;
        [SerializeField] private Vector2 environmentCustomerMovementSpeed;

        public float WatchdogTimer => watchdogTimer;
        public string AcceptActionHintLocKey => acceptActionHintLocKey;
        public string DeclineActionHintLocKey => declineActionHintLocKey;
        public float ReactToOrderTime => reactToOrderTime;
        public float SpecialCustomerMovementSpeed => specialCustomerMovementSpeed;
        public float OrderDuration => orderDuration;
        public IReadOnlyList<SushiOrderSet> OrderSets => orderSets;

        public float GetRandomEnvironmentCustomerSpawnInterval()
        {
            return UnityEngine.Random.Range(environmentCustomerSpawnInterval.x, environmentCustomerSpawnInterval.y);
        }

        public float GetRandomEnvironmentCustomerMovementSpeed()
        {
            return UnityEngine.Random.Range(environmentCustomerMovementSpeed.x, environmentCustomerMovementSpeed.y);
        }
    }
}
