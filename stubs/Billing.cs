// Stand-in for the app store's billing: no purchase is ever paid, except when a test says so.
using System;

namespace Billing
{
    public static class AppStore
    {
        // Settable only from the tests (InternalsVisibleTo Tests).
        internal static bool paid;

        public static void Purchase(string productId, Action<bool> done)
        {
            bool result = paid;
            Console.WriteLine("[billing] purchase " + productId + ": " + (result ? "paid" : "unpaid"));
            done(result);
        }
    }
}
