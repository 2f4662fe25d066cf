// Stand-in for the OpenIAB billing SDK (namespace OnePF): init reports billing supported and a
// query answers an inventory that holds no purchase. Only a test's own call to AddTestPurchase
// puts a purchase in it; nothing is bought or charged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING,
        VERIFY_SKIP,
        VERIFY_ONLY_KNOWN
    }

    public enum SearchStrategy
    {
        INSTALLER,
        BEST_FIT,
        INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public class Inventory
    {
        private readonly List<string> m_purchases;

        public Inventory(IEnumerable<string> purchases)
        {
            m_purchases = new List<string>(purchases);
        }

        public bool HasPurchase(string sku)
        {
            return m_purchases.Contains(sku);
        }

        public override string ToString()
        {
            return "{purchases: [" + string.Join(", ", m_purchases) + "]}";
        }
    }

    public class OpenIAB_Android
    {
        public static readonly string STORE_GOOGLE = "com.google.play";
    }

    public class OpenIAB
    {
        private static readonly List<string> s_testPurchases = new List<string>();

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// The options are ignored, and billing is reported as supported at once, inside this call;
        /// the real SDK first connects to a store and raises billingSupportedEvent or
        /// billingNotSupportedEvent later.
        /// </summary>
        public static void init(Options options)
        {
            IsInitialized = true;
            Debug.Log("OpenIAB stand-in: init, billing supported");
            OpenIABEventManager.RaiseBillingSupported();
        }

        /// <summary>
        /// The answer comes back before this call returns and is never a failure; the real SDK asks
        /// the store and raises one of the two events later.
        /// </summary>
        public static void queryInventory(string[] skus)
        {
            List<string> owned = new List<string>();
            foreach (string sku in skus)
            {
                if (s_testPurchases.Contains(sku))
                {
                    owned.Add(sku);
                }
            }
            OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(owned));
        }

        // For tests only: the one way a purchase enters the inventory.
        public static void AddTestPurchase(string sku)
        {
            s_testPurchases.Add(sku);
        }

        // For tests only: back to a fresh, uninitialized store with no purchase.
        public static void ResetForTest()
        {
            s_testPurchases.Clear();
            IsInitialized = false;
        }
    }
}

public class OpenIABEventManager
{
    public static event Action billingSupportedEvent;
    public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;

    internal static void RaiseBillingSupported()
    {
        if (billingSupportedEvent != null)
        {
            billingSupportedEvent();
        }
    }

    internal static void RaiseQueryInventorySucceeded(OnePF.Inventory inventory)
    {
        if (queryInventorySucceededEvent != null)
        {
            queryInventorySucceededEvent(inventory);
        }
    }

    internal static void RaiseQueryInventoryFailed(string error)
    {
        if (queryInventoryFailedEvent != null)
        {
            queryInventoryFailedEvent(error);
        }
    }
}
