/*
 * Sells two consumable coin packs through Google Play in-app billing via the GoogleIAB plugin.
 * OnEnable starts billing, asks for the current inventory and subscribes to the plugin's events;
 * OnDisable removes the same handlers. A successful purchase is consumed at once, and every
 * purchase the inventory query finds is consumed too. Coins are credited only when a consume
 * succeeds. That handler adds the pack's coins to the "totalCoinCount" PlayerPrefs value and
 * refreshes a HuntGetCoinsManager if one exists.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class GoogleStoreManager : MonoBehaviour {

	/// <summary>
	/// These IDs are also the case labels in consumePurchaseSucceededEvent, which is why they must
	/// stay const.
	/// </summary>
	private const string productIDCoinsSmall = "com.fenvenia.bearwinter.android.coinssmall";
	private const string productIDCoinsLarge = "com.fenvenia.bearwinter.android.coinslarge";
	
	// public api

	public void BuySmallCoins()
	{
		Debug.Log("Buy Small Coins Android");
		// Only starts the purchase; the result arrives later through the event handlers below.
		GoogleIAB.purchaseProduct(productIDCoinsSmall);
	}

	public void BuyLargeCoins()
	{
		Debug.Log("Buy Large Coins Android");
		GoogleIAB.purchaseProduct(productIDCoinsLarge);
	}

	// get coins manager interface and update
	void UpdateCoinsManager(int coinsAdded)
	{
		// With no HuntGetCoinsManager in the scene, the coins are still saved, but no display is
		// refreshed.
		HuntGetCoinsManager coinMan = FindObjectOfType(typeof(HuntGetCoinsManager)) as HuntGetCoinsManager;
		if(coinMan)
		{
			coinMan.UpdateDisplay();
			coinMan.NotifyCoinsAdded(coinsAdded);
		}
	}

	// query google store
	void QueryStoreItems()
	{
		string[] allItems = {productIDCoinsSmall, productIDCoinsLarge};
		GoogleIAB.queryInventory(allItems);
	}
	

	#region Event Listeners
	
	void OnEnable()
	{
		var key = "your public key from the Android developer portal here";
		key = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
		
		// Billing is initialised before the inventory query that follows it.
		GoogleIAB.init( key );
		this.QueryStoreItems();
		
		// Listen to all events for illustration purposes
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	void OnDisable()
	{

		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	void billingSupportedEvent()
	{
		Debug.Log( "billingSupportedEvent" );
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}
	
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Utils.logObject( purchases );
		Utils.logObject( skus );
		
		// Consuming owned purchases here lets consumePurchaseSucceededEvent credit coins for
		// purchases that were bought but not yet consumed.
		foreach(GooglePurchase p in purchases)
		{
			GoogleIAB.consumeProduct(p.productId);
		}
		
	}
	
	
	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
	}
	
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}

	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "purchaseSucceededEvent: " + purchase );
		
		// consume all items regardless if we are testing or not because the Google IAB doesn't
		// reverse a consume operation!
		GoogleIAB.consumeProduct( purchase.productId );
	}
	
	
	void purchaseFailedEvent( string error, int response )
	{
		Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response );
	}
	
	
	/// <summary>
	/// This is the only place coins are added.
	/// </summary>
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );

		// Example: with 250 stored, a small pack makes it 1250. A missing key reads as 0, and an
		// unknown product ID credits nothing.
		switch(purchase.productId)
		{
		case productIDCoinsSmall:
			Debug.Log("purchased small coin pack");
			int pCoins = PlayerPrefs.GetInt("totalCoinCount");
			Debug.Log("old total coin count is " + pCoins);
			pCoins += 1000;
			PlayerPrefs.SetInt("totalCoinCount", pCoins);
			Debug.Log("new total coin count is " + pCoins);
			this.UpdateCoinsManager(1000);
			break;
			
		case productIDCoinsLarge:
			Debug.Log("purchased large coin pack");
			pCoins = PlayerPrefs.GetInt("totalCoinCount"); 
			Debug.Log("old total coin count is " + pCoins);
			pCoins += 15000;
			PlayerPrefs.SetInt("totalCoinCount", pCoins);
			Debug.Log("new total coin count is " + pCoins);
			this.UpdateCoinsManager(15000);
			break;
		}

	}

	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}
	#endregion
}
