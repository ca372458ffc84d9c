/*
 * Sells two coin packs through EasyStoreKit and credits them to the totalCoinCount pref. Awake
 * keeps one instance alive across scene loads. Start registers the identifiers, subscribes the
 * store callbacks and then requests product data. Purchases go through BuyProduct, and the plugin
 * reports results through the subscribed events, which update message, the coin total and any
 * HuntGetCoinsManager in the scene.
 */
using UnityEngine;

public class StoreKitManager : MonoBehaviour
{
	private string   productIDCoinsSmall  = "com.fenvenia.bearwinter.coinssmall";
	private string   productIDCoinsLarge  = "com.fenvenia.bearwinter.coinslarge";
	 
	private string[] productIdentifiers;
	private StoreKitProduct[] products;
	private string message;
	private string restoredIdentifiers; // a concat of the last batch of restores from the store
	
	void Awake()
	{
		// FindObjectsOfType includes this instance, so a count above one means a kept-alive copy
		// already exists, and this later one removes its own game object.
		if( (GameObject.FindObjectsOfType(typeof(StoreKitManager)) as StoreKitManager[]).Length > 1 )
		{
			Destroy(this.gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
		}
		
	}
	// Use this for initialization
	void Start ()
	{
		// Bundle specific idents
		productIdentifiers    = new string[2];
		productIdentifiers[0] = productIDCoinsSmall;
		productIdentifiers[1] = productIDCoinsLarge;
		
		// Events are subscribed before products are loaded, so ProductsLoaded has a handler when
		// the results arrive.
		ConfigureStoreKitEvents();
		InitStoreKit();
		LoadProducts();
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	private void UpdateCoinsManager(int coinsAdded)
	{
		HuntGetCoinsManager c = ((HuntGetCoinsManager)FindObjectOfType(typeof(HuntGetCoinsManager)));
		// When no coins screen is in the current scene, only the pref changes.
		if (c)
		{
			c.UpdateDisplay();
			c.NotifyCoinsAdded(coinsAdded);
		}
	}
	
	// Initialize StoreKit Module with specified product identifiers
	private void InitStoreKit()
	{
		
		EasyStoreKit.AssignIdentifiers( productIdentifiers );
		

	}
	
	// Load Store Information
	private void LoadProducts()
	{
		
		// Product data is requested only with network access and payments allowed; otherwise
		// products keeps its previous value.
		if(Application.internetReachability != NetworkReachability.NotReachable &&EasyStoreKit.CanMakePayments())
		{
			products = null;
			message = string.Empty;
			EasyStoreKit.LoadProducts();
		}
		
	}
	
	private bool CanBuy()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable && EasyStoreKit.CanMakePayments ())
		{
			return true;
		}
		return false;
	}
	
	// Restore Store Kit Products
	private void RestoreProducts()
	{
		
		// Cleared first so that the restore message lists only this batch.
		restoredIdentifiers = string.Empty;
		message = string.Empty;
		EasyStoreKit.RestoreProducts();
		
	}
	
	// Buy a product
	private void BuyProduct(string identifier)
	{
		if(!CanBuy())
		{
			Debug.Log("Buying not available");
			return;
		}
		// Requests a quantity of one; a false result means the plugin rejected the identifier,
		// which is recorded in message.
		bool canBuy = EasyStoreKit.BuyProductWithIdentifier(identifier, 1);
		
		if(!canBuy)
		{
			message = "Invalid product identifier: " + identifier;
		}
	}
		
	public void BuySmallCoins()
	{
		Debug.Log("Buy Small Coins");	
		BuyProduct(productIDCoinsSmall);
	}

	public void BuyLargeCoins()
	{
		Debug.Log("Buy Large Coins");	
		BuyProduct(productIDCoinsLarge);
	}
	
	private void ConfigureStoreKitEvents()
	{
		Debug.Log("ConfigureStoreKitEvents");
		EasyStoreKit.productsLoadedEvent        += ProductsLoaded;
		EasyStoreKit.transactionPurchasedEvent  += TransactionPurchased;
		EasyStoreKit.transactionFailedEvent     += TransactionFailed;
		EasyStoreKit.transactionRestoredEvent   += TransactionRestored;
		EasyStoreKit.transactionCancelledEvent  += TransactionCancelled;
		EasyStoreKit.restoreCompletedEvent      += RestoreCompleted;
		EasyStoreKit.restoreFailedEvent         += RestoreFailed;
		
	}
	
	private void ProductsLoaded( StoreKitProduct[] _products )
	{
		
			Debug.Log ("ProductsLoaded");
		products = _products;
		
	}
	
	private void TransactionPurchased( string productIdentifier )
	{
		message = "Successfully purchased: " + productIdentifier;

		Debug.Log(message); 
		
		// Identifiers other than the two packs only leave the success message.
		switch (productIdentifier)
		{
			case "com.fenvenia.bearwinter.coinssmall":
				Debug.Log("purchased small coin pack");					
				// Reads the stored total (0 if never set), adds the pack size and writes it back;
				// for example, 250 becomes 1250 for the small pack. The case labels match the
				// values of the two product ID fields.
				int newCoinCount = PlayerPrefs.GetInt("totalCoinCount");
				Debug.Log("old total coin count is " + newCoinCount);				
				newCoinCount += 1000;
				PlayerPrefs.SetInt("totalCoinCount", newCoinCount);
				Debug.Log("new total coin count is " + newCoinCount);				
				UpdateCoinsManager(1000);
				break;
			case "com.fenvenia.bearwinter.coinslarge":
				Debug.Log("purchased large coin pack");		
				// The large pack credits 15000, so a total of 250 becomes 15250.
				newCoinCount = PlayerPrefs.GetInt("totalCoinCount");
				Debug.Log("old total coin count is " + newCoinCount);				
				newCoinCount += 15000;
				PlayerPrefs.SetInt("totalCoinCount", newCoinCount);
				Debug.Log("new total coin count is " + newCoinCount);		
				UpdateCoinsManager(15000);
				break;
		}

	}

	private void TransactionFailed( string productIdentifier, string errorMessage )
	{
		message = "Transaction failed for : " + productIdentifier + " :" + errorMessage;
		Debug.Log(message);
	}

	private void TransactionRestored( string productIdentifier )
	{
		
		// Each restored identifier is appended with a trailing space for RestoreCompleted's
		// message and recorded as a pref of that name set to 1.
		restoredIdentifiers += productIdentifier + " ";
		PlayerPrefs.SetInt(productIdentifier, 1);
		
	}

	private void TransactionCancelled( string productIdentifier )
	{
		
	}

	private void RestoreCompleted()
	{
		
		message = "Restored " + restoredIdentifiers;

	}

	private void RestoreFailed( string errorMessage )
	{
		
		message = "Restore failed: " + errorMessage;

	}

}
