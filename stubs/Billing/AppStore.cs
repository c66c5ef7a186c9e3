// Stand-in for the app store behind IAPManager: answers unpaid; only a test's own GrantPurchase lets a product be bought.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine;

namespace Billing
{
    public static class AppStore
    {
        private static readonly HashSet<string> granted = new HashSet<string>();
        private static readonly List<string> bought = new List<string>();

        static AppStore()
        {
            FrameDriver.Resetting += Reset;
        }

        /// <summary>Answers on the next frame: paid (true) only for a product a test granted.</summary>
        public static void Purchase(string productId, Action<string, bool> done)
        {
            FramePump.NextFrame(delegate
            {
                bool paid = productId != null && granted.Contains(productId);
                if (paid && !bought.Contains(productId))
                {
                    bought.Add(productId);
                }
                if (done != null)
                {
                    done(productId, paid);
                }
            });
        }

        /// <summary>Answers on the next frame with the granted products that were bought.</summary>
        public static void Restore(Action<string[]> done)
        {
            FramePump.NextFrame(delegate
            {
                if (done != null)
                {
                    done(bought.ToArray());
                }
            });
        }

        /// <summary>A test's own call: the store will take payment for this product.</summary>
        public static void GrantPurchase(string productId)
        {
            granted.Add(productId);
        }

        public static void Reset()
        {
            granted.Clear();
            bought.Clear();
        }
    }
}
