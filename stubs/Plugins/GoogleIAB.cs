// Stand-in for Prime31's GoogleIAB (Android in-app billing): nothing is paid here, so purchases fail; only a test's own call completes one.
using System;
using System.Collections.Generic;

public static class GoogleIAB
{
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static readonly HashSet<string> owned = new HashSet<string>();
	static int orders;

	public static void init(string publicKey) { }
	/// <summary>
	/// No inventory event follows, unlike the real plugin.
	/// </summary>
	public static void queryInventory(string[] skus) { }
	public static void purchaseProduct(string sku) { if (purchaseFailedEvent != null) purchaseFailedEvent("Purchase not paid: " + sku); }
	public static void consumeProduct(string sku) { owned.Remove(sku); }

	public static void TestCompletePurchase(string sku)
	{
		owned.Add(sku);
		string receipt = MiniJSON.jsonEncode(new Dictionary<string, object> { { "orderId", "test." + (++orders) }, { "productId", sku }, { "purchaseState", 0 } });
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(sku, receipt);
	}
}
