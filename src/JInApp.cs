using UnityEngine;

/// <summary>
/// Billing for the no-ads pack; purchases are ignored until products are retrieved.
/// </summary>
public class JInApp : MonoBehaviour {

	public static JInApp instance = null;

	private static bool _isInited = false;

	//adding values here 
	public const string COINS_ITEM = "small_coins_bag";
	public const string _ITEM1 = "noadspack";
	public const string COINS_BOOST = "coins_bonus";

	private static bool ListnersAdded = false;

	void Awake()
	{
		instance = this;
	}

	public static void init() 
	{ 

		// Static guard, so listeners are added once per process even across scenes.
		if(ListnersAdded) 
		{
			return;
		}

		// Only the no-ads pack is registered as a product.
		AndroidInAppPurchaseManager.Client.AddProduct (_ITEM1);


		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		AndroidInAppPurchaseManager.Client.Connect(); 

		ListnersAdded = true;

	}
	//
	public void PurchaseProduct()
	{
		// Before products load, a purchase request only starts init, and the user must tap again.
		if(isInited)
		{
			purchase(_ITEM1);
		}
		else
		{
			init();
		}
	}

	/// <summary>
	/// Purchases the item.
	/// 1 => remove ads
	/// </summary>
	/// <param name="id">item_id</param>
	public void PurchaseItem(int id)
	{
		if(isInited)
		{
			switch (id) 
			{
			// Other numbers do nothing.
			case 1:
				purchase(_ITEM1);				//billing id on play store
				break;
			}
		}
		else
		{
			init();
		}
	} 
	/// <summary>
	/// Purchases the item.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void PurchaseItem(string id)
	{
		if(isInited)
		{
			purchase (id);
		}
		else
		{
			init();
		}
	}
	public static void purchase(string SKU) 
	{
		AndroidInAppPurchaseManager.Client.Purchase(SKU);
	}


	public static void consume(string SKU) 
	{
		AndroidInAppPurchaseManager.Client.Consume(SKU);
	}


	public static bool isInited {
		get {
			return _isInited;
		}
	}


	//--------------------------------------
	//  EVENTS
	//--------------------------------------
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		
		switch(purchase.SKU) 
		{
		case _ITEM1:
			// The no-ads pack is consumed right after purchase; its reward is granted on the
			// consume callback.
			consume (_ITEM1);
			break;
		case COINS_BOOST:
			break;
		}
		//Marking purchased product as Consumed.
		//Be aware that purchasing and consume process can be handled with any kind of logic. But be sure that every purchased item was consumed
		//if you are not going to use it on deferent stages of your game

	}

	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) 
	{
		switch(purchase.SKU) 
		{
		case COINS_ITEM:
			break;
		case _ITEM1:
			JAllCalls.instance.CallBackItemPurchased(1);
			// Also called inside CallBackItemPurchased(1), so the no-ads success runs twice.
			JAdController.instance.NoAdsPurchasedSucc ();
			break;
		}
	}
		
	private static void OnProductPurchased(BillingResult result) {
		if(result.IsSuccess) 
		{
			OnProcessingPurchasedProduct(result.Purchase);
		} 
		else 
		{
		}
		
	}

	private static void OnProductConsumed(BillingResult result) {
		
		if(result.IsSuccess) 
		{
			OnProcessingConsumeProduct(result.Purchase);
			
		} 
		else 
		{
		}
	}

	private static void OnBillingConnected(BillingResult result) {
		// Unsubscribes first so a reconnect does not retrieve products twice.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if(result.IsSuccess) 
		{
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		} 

	}

	private static void OnRetrieveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;


		if(result.IsSuccess) 
		{
			UpdateStoreData();
			// Purchases are allowed only after store data has been applied.
			_isInited = true;
		} 
		else
		{

		}
	}

	private static void UpdateStoreData() 
	{

		foreach(GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products) 
		{
		}
		/*
		 * if we have purchased coins, but did not add them to profile coins balance, let's do it
		 */
		if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(COINS_ITEM)) 
		{
			// A coin bag bought but not consumed earlier is consumed now.
			consume(COINS_ITEM);
			
		}
		
		if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(COINS_BOOST)) 
		{
			GameDataExample.EnableCoinsBoost();
		}

	}
}
