/*
 * A serializable pairing of a dish rating with a float value, for inspector lists.
 */
using System;
using LanleTix;

namespace Sushi.Configuration
{
    [Serializable]
    public class SushiDishRatingFloatPair : SerializablePair<DishRating, float>
    {
    }
}
