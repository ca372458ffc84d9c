// Stand-in for the EasyStoreKit App Store plugin (global namespace), not the store: it answers unpaid, so a
// purchase ends in transactionFailedEvent. Only the tests can make it answer paid (EasyStoreKit.paid).
// The events are raised at once; coin packs are consumables, so a restore finds nothing.
using System;
using System.Linq;

public class StoreKitProduct {
	public string identifier;
}

public static class EasyStoreKit {
	internal static bool paid;
	static string[] identifiers = new string[0];

	public static Action<StoreKitProduct[]> productsLoadedEvent;
	public static Action<string> transactionPurchasedEvent;
	public static Action<string, string> transactionFailedEvent;
	public static Action<string> transactionRestoredEvent;
	public static Action<string> transactionCancelledEvent;
	public static Action restoreCompletedEvent;
	public static Action<string> restoreFailedEvent;

	public static void AssignIdentifiers(string[] productIdentifiers) {
		identifiers = productIdentifiers;
	}

	public static bool CanMakePayments() => true;

	public static void LoadProducts() {
		productsLoadedEvent?.Invoke(identifiers.Select(i => new StoreKitProduct { identifier = i }).ToArray());
	}

	public static void RestoreProducts() {
		restoreCompletedEvent?.Invoke();
	}

	// False for an identifier that was not assigned.
	public static bool BuyProductWithIdentifier(string identifier, int quantity) {
		if (!identifiers.Contains(identifier)) {
			return false;
		}
		if (paid) {
			transactionPurchasedEvent?.Invoke(identifier);
		} else {
			transactionFailedEvent?.Invoke(identifier, "payment declined");
		}
		return true;
	}

	internal static void Reset() {
		paid = false;
		identifiers = new string[0];
		productsLoadedEvent = null;
		transactionPurchasedEvent = null;
		transactionFailedEvent = null;
		transactionRestoredEvent = null;
		transactionCancelledEvent = null;
		restoreCompletedEvent = null;
		restoreFailedEvent = null;
	}
}
