/*
 * Wraps Android in-app billing in a static facade and verifies App Store receipts over HTTP.
 * AppStorePurchase forwards each public call to a private platform method. Install must run first,
 * because it creates the shared Java class handle that IsEnable, StartTransaction and Restore
 * check; until then they return false or do nothing. Install sends the receiver object name,
 * callback name, key and both ID strings, so ConsumableIDs and NonconsumableIDs must be set before
 * it. AppStoreReciept holds one receipt, and its VerifyReciept coroutine posts it and fills
 * status, productID, purchaseDate and the error flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppStorePurchase
{
	private const string PublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	private const int AppRequestCode = 106023;
	
	// receipt
	private static string reciept;
	
	// consumables and non consumables
	private static string RecieveObjectName = string.Empty;
	private static string RecieveMethodName = string.Empty;
	private static string _consumableIds = string.Empty;
	/// <summary>
	/// Only InstallPlatform reads this, so a change made after Install does not reach the plugin
	/// until Install is called again.
	/// </summary>
	public static string ConsumableIDs{ get{ return _consumableIds; } set { _consumableIds = value; } }
	private static string _nonconsumableIds = string.Empty;
	public static string NonconsumableIDs{ get{ return _nonconsumableIds; } set{ _nonconsumableIds = value; } }	
	
	// native method names
	private const string NMInstall = "Install";
	private const string NMIsEnableBilling = "IsEnableBilling";
	private const string NMBuyItem = "BuyItem";
	private const string NMRestore = "Restore";
	private const string NMDispose = "Dispose";
	
	// instance of plugin class
	private static AndroidJavaClass pluginInstance;
	
	
	// call during install
	public static void Install( string recieveObjName, string callbackName )
	{
		Debug.Log ("Purchase INSTALL");
		InstallPlatform(recieveObjName, callbackName);
	}
	
	public static bool IsEnable()
	{
		return IsPurchaseEnable();
	}
	
	public static bool StartTransaction(string itemId)
	{
		return PurchasePlatform(itemId);
	}
	
	public static string GetReciept()
	{
		return ASPGetReciept();
	}
	
	public static int GetError()
	{
		return PurchaseErrorPlatform();
	}
	
	public static void Restore()
	{
		RestorePlatform();
	}
	
	public static int GetStat()
	{
		return ASPGetStatPlatform();
	}
	
	public static string PurchaseState()
	{
		return PurchaseStatePlatform();
	}
	
	public static void ShowNativeDialog(string str)
	{
		ASPShowNativeDialog(str);
	}
	
	public static string PurchaseSignedData()
	{
		return PurchaseSignedPlatform();
	}
	
	public static void ClearState()
	{
		ClearPurchaseState();
	}
	public static DateTime PurchaseTime()
	{
		return PurchaseTimePlatform();
	}
	public static string RestoreItems()
	{
		return ASPRestoreItems();
	}
	// platform specific functions
	private static void ASPShowNativeDialog(string str)
	{
		
	}
	
	private static int ASPGetStatPlatform()
	{
		return -1;
	}
	
	private static string ASPGetReciept()
	{
		return null;
	}
	
	private static string ASPRestoreItems()
	{
		return null;
	}
	
	private static int PurchaseErrorPlatform()
	{
		return -1;
	}
	
	private static void InstallPlatform(string recieveObjName, string callbackName)
	{
	    // The Java class handle is created once and reused. A second Install keeps the same handle
	    // but still calls the native Install with the current arguments.
	    if (pluginInstance == null)
	    {
	        pluginInstance = new AndroidJavaClass("jp.co.pelnotro.unityinappbillingplugin.BillingPlugin");
	    }

	    // The arguments are positional in this order: receiver object, callback method, key,
	    // consumable IDs, non-consumable IDs.
	    object[] args = new object[5] { recieveObjName, callbackName, PublicKey, ConsumableIDs, NonconsumableIDs};
	    pluginInstance.CallStatic<bool>(NMInstall, args);
	}
	
	private static bool IsPurchaseEnable()
	{
	    // Before Install, billing reports as unavailable instead of throwing.
	    if (pluginInstance == null)
	    { return false; }
	    return pluginInstance.CallStatic<bool>(NMIsEnableBilling, new object[0]);
	}
	
	private static bool PurchasePlatform(string itemId)
	{
		if(pluginInstance == null)
		{ return false; }
	    // The fixed request code is sent with every purchase, together with the item ID.
	    object[] args= new object[2] {  itemId, AppRequestCode };
	    return pluginInstance.CallStatic<bool>(NMBuyItem, args);
	}
	
	private static void RestorePlatform()
	{
		if(pluginInstance == null)
		{ return; }
		pluginInstance.CallStatic(NMRestore, new object[0]);
	}
	
	private static string PurchaseStatePlatform()
	{
		return null;
	}
	
	private static string PurchaseSignedPlatform()
	{
		return null;
	}
	
	private static void ClearPurchaseState()
	{
		
	}
	
	private static DateTime PurchaseTimePlatform()
	{
		return DateTime.UtcNow;
	}
	

}
public class PurchaseInfo
{
	public long PurchaseTime { get; set;}
}
 /// <summary>
 /// Holds one receipt and the result of its last verification. Callers can poll runningHttp to see
 /// whether VerifyReciept is still running.
 /// </summary>
 public class AppStoreReciept : ScriptableObject {
	public string reciept;
	public string json_reciept;
	public bool runningHttp = false;
	
	public int status = 0;
	public string productID = null;
	public string purchaseDate = null;
	public bool parseError = false;
	public bool httpError = false;

	string url;
	
	
	public void SetReciept(string orgReciept)
	{
		// Resetting json_reciept keeps the earlier receipt's server response from staying attached
		// to the new receipt.
		reciept = orgReciept;
		json_reciept = null;
	}
		
	string GetBase64Reciept()
	{
		// A null or empty receipt gives an empty string, so the request body becomes
		// {"receipt-data":""}.
		if(reciept == null || reciept == string.Empty)
		{
			return string.Empty;
		}
		
		// The receipt is ASCII-encoded and then Base64-encoded; for example "abc" becomes "YWJj".
		// Any non-ASCII character turns into '?' before encoding.
		return Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(reciept));

	}
	
		
	public IEnumerator VerifyReciept()
	{
		runningHttp = true;
		httpError = false;
		string b64 = GetBase64Reciept();
		// Base64 output holds no quotes or backslashes, so plain concatenation yields valid JSON
		// here.
		string json = "{\"receipt-data\":\"" + b64 + "\"}";		
		byte[] rawData = System.Text.Encoding.ASCII.GetBytes(json);
		WWW www=null;
		
		Debug.Log ("verify start");
		Debug.Log (json);
		www = new WWW("https://buy.itunes.apple.com/verifyReceipt", rawData);
		yield return www;
		Debug.Log ("verify end");
		
		IDictionary rec=null;
		
		if(www.error != null)
		{
			httpError = true;
			runningHttp = false;
			status =-1;
			yield return null;
		}
		else
		{
			json_reciept = www.text;

			parseError = false;
			IDictionary response = (IDictionary)MiniJSON.Json.Deserialize(json_reciept);
			rec = (IDictionary)response["receipt"];
			// A response with fewer than two top-level keys is flagged as a parse error, but its
			// status is still read.
			if(response.Count < 2){
				parseError = true;
				Debug.Log("www.text: " + www.text);
			}

			// Appending string.Empty turns the boxed number into text, and a null into an empty
			// string, for TryParse. A missing or non-numeric status becomes -1.
			if(!int.TryParse(response["status"] + string.Empty, out status))
			{
				status = -1;
			}
		}

		
		Debug.Log ("status = " + status);
		
		// When the production endpoint returns 21007, the same raw body is sent to the sandbox
		// endpoint, and the sandbox status replaces the first one.
		if(status == 21007)
		{
			Debug.Log ("sandbox verify start");
			parseError = false;
			www = null;
			www = new WWW("https://sandbox.itunes.apple.com/verifyReceipt", rawData);
			yield return www;
			
			if(www.error != null)
			{
				Debug.Log ("sandbox http error");
				httpError = true;
				runningHttp = false;
				status =-1;
				yield return null;
			}
			else
			{
				json_reciept = www.text;
				
				IDictionary response2 = (IDictionary)MiniJSON.Json.Deserialize(json_reciept);
				rec = (IDictionary)response2["receipt"];
				if(!int.TryParse(response2["status"] + string.Empty, out status))
				{
					status = -1;
				}
			}
			Debug.Log ("sandbox status = " + status);
		}

		// A nonzero final status sets parseError. Only status 0 reads product_id and
		// purchase_date.
		if(status != 0)
		{
			parseError = true;
		}
		else
		{
			try{
				productID = (string)rec["product_id"];
				purchaseDate = (string)rec["purchase_date"];
			}
			catch(NullReferenceException){
				Debug.Log("product_id is null");
				productID = null;
				parseError = true;
			}
		}

		// This is cleared last, so a caller that polls runningHttp sees the final status and flags
		// together.
		runningHttp = false;
		yield return null;
	}
}
