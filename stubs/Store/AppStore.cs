// Stand-in for the app store that PurchaseManager asks: no product has a receipt. Only a test's
// own call to GiveReceipt makes one; nothing in the program or the example does.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class AppStore
    {
        static readonly HashSet<string> receipts = new HashSet<string>();

        public static bool HasReceipt(string productId)
        {
            return receipts.Contains(productId);
        }

        public static void GiveReceipt(string productId)
        {
            receipts.Add(productId);
        }

        public static void RemoveReceipts()
        {
            receipts.Clear();
        }
    }
}
