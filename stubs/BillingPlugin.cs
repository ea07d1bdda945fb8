// Stand-in for the Android billing plugin's Java class: no store stands behind it, it checks no key and answers unpaid.
using System;

public static class BillingPlugin
{
	public static string[] Received;
	public static bool Paid;
	public static bool Restored;

	public static bool Install(string recieveObjName, string callbackName, string publicKey, string consumableIds, string nonconsumableIds)
	{
		Received = new[] { recieveObjName, callbackName, publicKey, consumableIds, nonconsumableIds };
		Console.WriteLine("BillingPlugin.Install: " + string.Join(", ", Received));
		return true;
	}

	public static bool IsEnableBilling()
	{
		Console.WriteLine("BillingPlugin.IsEnableBilling: " + (Received != null));
		return Received != null;
	}

	public static bool BuyItem(string itemId, int requestCode)
	{
		Console.WriteLine("BillingPlugin.BuyItem: " + itemId + ", " + requestCode + (Paid ? ": paid" : ": unpaid"));
		return Paid;
	}

	public static void Restore()
	{
		Restored = true;
		Console.WriteLine("BillingPlugin.Restore: ran, nothing was bought");
	}
}
