/*
 * A serializable pairing of an addon type with a float value, for inspector lists.
 */
using System;
using LanleTix;

namespace Sushi.Configuration
{
    [Serializable]
    public class SushiAddonTypeFloatPair : SerializablePair<SushiAddonType, float>
    {
    }
}
