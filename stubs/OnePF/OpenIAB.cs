// Stand-in for the OnePF billing plugin and the store behind it; billing is not rebuilt. Only what
// this project's scripts use. The store answers unpaid unless a test's own call sets storePays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING }
	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase
	{
		public string Sku;
	}

	public class Inventory
	{
		readonly Dictionary<string, Purchase> purchases;
		internal Inventory(Dictionary<string, Purchase> purchases) { this.purchases = purchases; }
		public bool HasPurchase(string sku) => purchases.ContainsKey(sku);
		public Purchase GetPurchase(string sku) => purchases[sku];
	}

	public static class OpenIABEventManager
	{
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<Inventory> queryInventorySucceededEvent;
		public static Action<string> queryInventoryFailedEvent;
		public static Action<Purchase> purchaseSucceededEvent;
		public static Action<int, string> purchaseFailedEvent;
		public static Action<Purchase> consumePurchaseSucceededEvent;
		public static Action<string> consumePurchaseFailedEvent;
	}

	public static class OpenIAB
	{
		/// <summary>Set only by a test's own call: then the store takes payment.</summary>
		public static bool storePays;
		static readonly HashSet<string> mapped = new HashSet<string>();
		static readonly Dictionary<string, Purchase> owned = new Dictionary<string, Purchase>();

		/// <summary>
		/// Store name and store SKU are ignored; only the SKU is recorded as known.
		/// </summary>
		public static void mapSku(string sku, string storeName, string storeSku) => mapped.Add(sku);

		/// <summary>
		/// Raises billingSupportedEvent at once, inside the call, whatever the options; the OnePF
		/// plugin connects to a store first and reports success or failure through its events
		/// later.
		/// </summary>
		public static void init(Options options) => OpenIABEventManager.billingSupportedEvent?.Invoke();

		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (!mapped.Contains(sku) || !storePays)
			{
				OpenIABEventManager.purchaseFailedEvent?.Invoke(1, mapped.Contains(sku) ? "unpaid: the store took no payment" : "unknown SKU " + sku);
				return;
			}
			owned[sku] = new Purchase { Sku = sku };
			OpenIABEventManager.purchaseSucceededEvent?.Invoke(owned[sku]);
		}

		public static void queryInventory(string[] skus) =>
			OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory(owned.Where(p => skus.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value)));

		public static void consumeProduct(Purchase purchase)
		{
			owned.Remove(purchase.Sku);
			OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke(purchase);
		}
	}
}
