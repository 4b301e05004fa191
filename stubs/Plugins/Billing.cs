// Stand-in for the Android billing plugin: connects and retrieves the products added. A purchase
// is answered unpaid and nothing is owned, unless a test called ApproveNextPurchase: then it is
// paid and owns the product until consumed. Also the billing example's GameDataExample.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate { public string SKU; }
public class GooglePurchaseTemplate { public string SKU; }
public class BillingResult { public bool IsSuccess; public GooglePurchaseTemplate Purchase; }

public class Inventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	/// <summary>Owned, not yet consumed.</summary>
	public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
	public bool IsProductPurchased(string sku) => Purchases.Exists(p => p.SKU == sku);
}

public class AndroidInAppPurchaseManager
{
	static AndroidInAppPurchaseManager _client;
	public static event Action<BillingResult> ActionBillingSetupFinished, ActionRetrieveProducsFinished, ActionProductPurchased, ActionProductConsumed;
	public static AndroidInAppPurchaseManager Client => _client ??= new AndroidInAppPurchaseManager();

	public Inventory Inventory = new Inventory();
	public bool IsConnected { get; private set; }
	List<string> added = new List<string>();
	bool approveNext;

	static void Report(Action<BillingResult> action, string line, bool ok, GooglePurchaseTemplate purchase = null)
	{
		Debug.Log("[billing] " + line);
		action?.Invoke(new BillingResult { IsSuccess = ok, Purchase = ok ? purchase : null });
	}

	public void AddProduct(string sku) { added.Add(sku); Debug.Log("[billing] product added: " + sku); }

	public void Connect()
	{
		IsConnected = true;
		// The setup result is reported inside Connect itself, so listeners must be added before
		// the call.
		Report(ActionBillingSetupFinished, "connected", true);
	}

	public void RetrieveProducDetails()
	{
		if (IsConnected)
			Inventory.Products = added.ConvertAll(sku => new GoogleProductTemplate { SKU = sku });
		Report(ActionRetrieveProducsFinished, IsConnected ? "products retrieved: " + added.Count : "not connected", IsConnected);
	}

	/// <summary>For tests only: the next purchase is paid.</summary>
	public void ApproveNextPurchase() { approveNext = true; Debug.Log("[billing] next purchase approved"); }

	public void Purchase(string sku)
	{
		bool paid = approveNext && IsConnected;
		approveNext = false;
		GooglePurchaseTemplate p = new GooglePurchaseTemplate { SKU = sku };
		if (paid)
			Inventory.Purchases.Add(p);
		Report(ActionProductPurchased, "purchase " + sku + (paid ? ": paid" : ": unpaid"), paid, p);
	}

	public void Consume(string sku)
	{
		GooglePurchaseTemplate p = Inventory.Purchases.Find(x => x.SKU == sku);
		Inventory.Purchases.Remove(p);
		Report(ActionProductConsumed, "consume " + sku + (p != null ? ": consumed" : ": not owned"), p != null, p);
	}
}

public static class GameDataExample
{
	public static void EnableCoinsBoost() { PlayerPrefs.SetInt("CoinsBoost", 1); Debug.Log("[billing] coins boost enabled"); }
}
