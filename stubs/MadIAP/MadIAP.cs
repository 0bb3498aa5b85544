// Stand-in for the studio's billing wrapper MadIAP (over Unity IAP and the OneStore SDK). It
// registers the products it is given for the chosen store, tells their metadata, reports the products
// named in the environment variable IAP_WAITING (names joined by commas) as purchases left waiting,
// answering its setup on the next frame, and answers every purchase unpaid: no store is reached from
// here. Only a test may set paid.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class MadIAP
{
	public enum StoreType { GOOGLE, IOS, ONESTORE }

	public delegate void InitDelegate(bool success);

	public delegate void BuyDelegate(bool success);

	public delegate void ConsumeDelegate(bool success, string productName);

	public delegate void ErrorDelegate(int requestId, int statusCode, string message);

	public class PurchaseProductInfo
	{
		internal readonly ProductType type;
		internal readonly List<(string name, string storeProductId, StoreType store)> products = new List<(string, string, StoreType)>();

		public PurchaseProductInfo(ProductType type) { this.type = type; }

		public void addProductInfo(string name, string storeProductId, StoreType store) { products.Add((name, storeProductId, store)); }
	}

	static MadIAP _instance;

	public static MadIAP instance
	{
		get
		{
			if (_instance == null)
				_instance = new MadIAP();
			return _instance;
		}
	}

	/// <summary>Purchases are answered paid only while a test sets this.</summary>
	public static bool paid;

	readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

	public string oneStoreAppId { get; set; }

	public string userId { get; set; }

	public bool available { get; private set; }

	/// <summary>Registers the products of the given store; on the next frame, as a store answers after
	/// the request returns, reports the purchases named in IAP_WAITING as waiting and the store ready.</summary>
	public void initProducts(StoreType store, IDictionary<ProductType, PurchaseProductInfo> products, InitDelegate initDelegate, Action<string> notYetConsume)
	{
		foreach (var info in products.Values)
			foreach (var p in info.products)
				if (p.store == store)
					storeIds[p.name] = p.storeProductId;
		available = true;
		string[] waiting = (Environment.GetEnvironmentVariable("IAP_WAITING") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
		new GameObject("MadIAP").AddComponent<MadIAPSetupAnswer>().answer = () =>
		{
			foreach (var name in waiting)
				notYetConsume(name);
			if (initDelegate != null)
				initDelegate(true);
		};
	}

	// The receipt server is not reached from the stand-in, so it never reports an error.
	public void setRalvarenService(string url, string name, string key) { }

	public void setCheckApply(bool apply, string key) { }

	public void setErrorDelegate(ErrorDelegate onError) { }

	/// <summary>The metadata of a registered product; blank (no price, no title) for a name the store
	/// does not sell or before it is set up, as the shop rows of the cash upgrades (autoGameUp) that
	/// gameMgr fills at every start need.</summary>
	public ProductMetadata getProductInfo(string name)
	{
		string id;
		return storeIds.TryGetValue(name, out id) ? new ProductMetadata("", name) : new ProductMetadata("", "");
	}

	public void buyProduct(string name, BuyDelegate buyDelegate)
	{
		if (buyDelegate != null)
			buyDelegate(paid && storeIds.ContainsKey(name));
	}

	/// <summary>A purchase left waiting (the ids the game keeps) is consumed as a purchase is
	/// answered: unpaid unless a test sets paid.</summary>
	public void notYetConsumeProduct(string name, ConsumeDelegate consumeDelegate)
	{
		if (consumeDelegate != null)
			consumeDelegate(paid && storeIds.ContainsKey(name), name);
	}
}

/// <summary>Gives the store's setup answer in its Start, on the next frame, before the scripts added
/// after it start, and then goes.</summary>
public class MadIAPSetupAnswer : MonoBehaviour
{
	internal Action answer;

	void Start()
	{
		answer();
		Destroy(gameObject);
	}
}
