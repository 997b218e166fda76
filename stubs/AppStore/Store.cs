// Stand-in for the app store's in-app purchases: nothing is paid unless a test marks it paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AppStore
{
    public static class Store
    {
        static readonly HashSet<string> paid = new HashSet<string>();

        // Answers false (unpaid) unless a test has marked the product paid.
        public static void Purchase(string productId, Action<bool> onResult)
        {
            bool ok;
            lock (paid) ok = paid.Contains(productId);
            onResult?.Invoke(ok);
        }

        public static void Restore(Action<IEnumerable<string>> onRestored)
        {
            List<string> products;
            lock (paid) products = paid.ToList();
            onRestored?.Invoke(products);
        }

        // For tests only.
        public static void MarkPaid(string productId) { lock (paid) paid.Add(productId); }
    }
}
