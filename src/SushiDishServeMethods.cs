/*
 * Serving a dish: the plate on a checkout slot is evaluated against the sushi recipes, the player
 * is paid its money and experience, the result is recorded for the day, and the plate leaves the
 * slot.
 */
using System;

namespace Sushi
{
    public static class SushiDishServeMethods
    {
        public static bool TryServeOrderDish(int orderId, SushiCheckoutSlot checkoutSlot, out OrderDishServeResult result)
        {
            throw new NotImplementedException("Serving is issue 8.");
        }

        public static bool TryServeRegularDish(SushiCheckoutSlot checkoutSlot, out RegularDishServeResult result)
        {
            throw new NotImplementedException("Serving is issue 8.");
        }
    }
}
