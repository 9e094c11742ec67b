/*
 * Handles Google Play consumable purchases through OpenIAB. Start maps each SKU to the same Google
 * SKU and initialises billing with full verification against googlePublicKey. PurchaseItem stores
 * the SKU and an optional callback in static fields and starts the purchase. On success, the
 * inventory is queried for that SKU. When the query succeeds, the purchase is consumed and the
 * callback's PurchaseSuccessful is called. Because this state is static, a second PurchaseItem
 * before the first finishes overwrites the SKU and callback. Event handlers are attached only
 * while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OnePF;

namespace TorlaRa{
	public class AndroidInAppPurchases : MonoBehaviour {


		/// <summary>
		/// Please Add your SKU
		/// </summary>
		public string[] SKUs;

		public string googlePublicKey;
		/// <summary>
		/// Removing each handler before adding it keeps the subscription single if OnEnable runs
		/// again. Removing a handler that was never attached is harmless for C# events.
		/// </summary>
		void OnEnable()
		{
			Debug.Log ("InAppPurchases::Removing Events..");
			OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;	


			OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
			Debug.Log ("InAppPurchases::Adding Events..");
		}
		void OnDisable()
		{
			OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;	
			Debug.Log ("InAppPurchases::Removing Events..");
		}

		void Start () {
			
			// SKUs must be assigned in the inspector; an empty array maps nothing.
			for (int i=0;i<SKUs.Length;i++)
			{
				OpenIAB.mapSku(SKUs[i], OpenIAB_Android.STORE_GOOGLE, SKUs[i]);
			}
			var options = new Options();
			
			// The inventory check times out at 20 s and store discovery at 10 s. In this class,
			// _inventory is filled only by the query that follows a purchase.
			options.checkInventoryTimeoutMs = 20000;
			options.discoveryTimeoutMs = 10000;
			options.checkInventory = false;
			options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
			options.storeKeys = new Dictionary<string, string>{ {OpenIAB_Android.STORE_GOOGLE, googlePublicKey }};
			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			OpenIAB.init(options);

		

		}
		/// <summary>
		/// This field is replaced by every successful inventory query and shared by all instances.
		/// </summary>
		private static Inventory _inventory = null;
		static string mCurrentPurchasedItem;
		static void QueryInventory (string sku)
		{
			Debug.Log ("InAppPurchases::QueryInventory");
			OpenIAB.queryInventory (new[] { sku });
		}
		void  billingSupportedEvent ()
		{
			
		}
		/// <summary>
		/// The callback is stored only if context implements IinAppPurchaseEvents; the as cast
		/// yields null otherwise. A null context keeps the previous callback.
		/// </summary>
		static IinAppPurchaseEvents callbackObj;
		public static void PurchaseItem (string sku, MonoBehaviour context)
		{
			Debug.Log ("InAppPurchases::PurchaseItem");
			if (context != null)
				callbackObj = context as IinAppPurchaseEvents;
			mCurrentPurchasedItem = sku;
			// The purchase is sent with an empty developer payload string.
			OpenIAB.purchaseProduct (sku,"");	
		}
		void  billingNotSupportedEvent (string error)
		{
			Debug.Log("Billing not Supported. With Error::" + error);
		}
		static void  queryInventorySucceededEvent (Inventory inventory)
		{
		
			// A null inventory is ignored, so no consume happens and the callback is not notified.
			if (inventory != null) {				
				_inventory = inventory;				
				mConsumeProduct (mCurrentPurchasedItem);				
			}

		}
		void   queryInventoryFailedEvent (string error)
		{
			Debug.Log("queryInventoryFailedEvent Failed. With Error::" + error);
		}
		static void   purchaseSucceededEvent (Purchase purchase)
		{
			// The Purchase argument is not used; the query uses the SKU saved by PurchaseItem.
			QueryInventory (mCurrentPurchasedItem);
		}
		static void mConsumeProduct(string sku)
		{
			// Nothing happens unless the cached inventory holds a purchase for this SKU.
			if (_inventory != null && _inventory.HasPurchase (sku)){
				OpenIAB.consumeProduct (_inventory.GetPurchase(sku));	
				Debug.Log("InAppPurchases::consumeProduct");
				if(callbackObj!=null)
				{
					// The callback fires right after the consume request, without waiting for
					// consumePurchaseSucceededEvent.
					callbackObj.PurchaseSuccessful(sku);
					Debug.Log("InAppPurchases::callbackObj.PurchaseSuccessful");
				}

			}
		}
		void   purchaseFailedEvent (int errorCode, string errorMessage)
		{
			// Failures are only logged; the stored callback is not told.
			Debug.Log("purchaseFailedEvent Failed. With Error::" + errorMessage);
		}
		void   consumePurchaseSucceededEvent (Purchase purchase)
		{
			
		}
		void   consumePurchaseFailedEvent (string error)
		{
			Debug.Log("consumePurchaseFailedEvent Failed. With Error::" + error);
		}


	}
}
