// Does Unity's part: usage: <consumable ids> <non-consumable ids> <item> <receipt>
using System;
using System.Collections;
using UnityEngine;

// AppStorePurchase keeps these two id lists, and they reach the plugin only through Install below.
AppStorePurchase.ConsumableIDs = args[0];
AppStorePurchase.NonconsumableIDs = args[1];
Console.WriteLine("IsEnable before Install: " + AppStorePurchase.IsEnable());
AppStorePurchase.Install("Store", "OnPurchase");
Console.WriteLine("IsEnable after Install: " + AppStorePurchase.IsEnable());
// BillingPlugin.Paid is never set here, so the stub answers unpaid and this prints False.
Console.WriteLine("StartTransaction(" + args[2] + "): " + AppStorePurchase.StartTransaction(args[2]));
AppStorePurchase.Restore();

// This service has no receipts registered, so it can answer only 21002 or 21003.
new VerifyReceiptService(8555);
Environment.SetEnvironmentVariable("UNITY_WWW_HOST", "http://localhost:8555/");
AppStoreReciept reciept = ScriptableObject.CreateInstance<AppStoreReciept>();
reciept.SetReciept(args[3]);
IEnumerator verify = reciept.VerifyReciept();
// The empty loop runs the coroutine to its end outside Unity, and the stubbed web request finishes
// within each step.
while (verify.MoveNext())
{
}
Console.WriteLine("status: " + reciept.status + ", productID: " + reciept.productID + ", purchaseDate: " + reciept.purchaseDate
	+ ", parseError: " + reciept.parseError + ", httpError: " + reciept.httpError);
