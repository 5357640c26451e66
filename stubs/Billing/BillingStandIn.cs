// Stands in for the store's billing service: nothing is paid unless a test marks a product bought.
using System.Collections.Generic;
using UnityEngine;

namespace Billing {
    public static class Store {
        static readonly List<string> bought = new List<string>();

        public static bool Purchase(string productId) {
            Debug.Log("[Billing] Purchase " + productId + ": " + (IsBought(productId) ? "bought" : "not paid"));
            return IsBought(productId);
        }

        public static bool IsBought(string id) { return bought.Contains(id); }

        public static List<string> Restore() {
            Debug.Log("[Billing] Restore: " + bought.Count + " product(s)");
            return new List<string>(bought);
        }

        // For tests only.
        public static void MarkBought(string id) { if (!bought.Contains(id)) bought.Add(id); }
        public static void Reset() { bought.Clear(); }
    }
}
