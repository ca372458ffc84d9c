// Stand-in for the Prime31 Google Play billing plugin (namespace Prime31), not the store: it answers unpaid,
// so a purchase ends in purchaseFailedEvent. Only the tests can make it answer paid (GoogleIAB.paid).
// The events are raised at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31 {

	public class GooglePurchase {
		public string productId;

		public override string ToString() => productId;
	}

	public class GoogleSkuInfo {
		public string productId;

		public override string ToString() => productId;
	}

	public static class GoogleIABManager {
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static Action<string> queryInventoryFailedEvent;
		public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static Action<GooglePurchase> purchaseSucceededEvent;
		public static Action<string, int> purchaseFailedEvent;
		public static Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static Action<string> consumePurchaseFailedEvent;
	}

	public static class GoogleIAB {
		internal static bool paid;
		static readonly List<string> owned = new List<string>();

		/// <summary>
		/// Does nothing, so neither billingSupportedEvent nor billingNotSupportedEvent is raised,
		/// unlike the plugin, whose init reports billing support through one of them.
		/// </summary>
		public static void init(string publicKey) {
		}

		public static void queryInventory(string[] skus) {
			GoogleIABManager.queryInventorySucceededEvent?.Invoke(
				owned.Where(skus.Contains).Select(p => new GooglePurchase { productId = p }).ToList(),
				skus.Select(s => new GoogleSkuInfo { productId = s }).ToList());
		}

		public static void purchaseProduct(string sku) {
			if (!paid) {
				GoogleIABManager.purchaseFailedEvent?.Invoke("payment declined", 1);
				return;
			}
			owned.Add(sku);
			GoogleIABManager.purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
		}

		public static void consumeProduct(string sku) {
			if (owned.Remove(sku)) {
				GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
			} else {
				GoogleIABManager.consumePurchaseFailedEvent?.Invoke("not owned: " + sku);
			}
		}

		internal static void Reset() {
			paid = false;
			owned.Clear();
			GoogleIABManager.billingSupportedEvent = null;
			GoogleIABManager.billingNotSupportedEvent = null;
			GoogleIABManager.queryInventorySucceededEvent = null;
			GoogleIABManager.queryInventoryFailedEvent = null;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent = null;
			GoogleIABManager.purchaseSucceededEvent = null;
			GoogleIABManager.purchaseFailedEvent = null;
			GoogleIABManager.consumePurchaseSucceededEvent = null;
			GoogleIABManager.consumePurchaseFailedEvent = null;
		}
	}

	public static class Utils {
		public static void logObject(object obj) {
			Debug.Log(obj is IEnumerable items ? string.Join(", ", items.Cast<object>()) : obj);
		}
	}
}
