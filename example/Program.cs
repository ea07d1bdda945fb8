// Does Unity's part: usage: <consumable ids> <non-consumable ids> <item> <receipt>
using System;

AppStorePurchase.ConsumableIDs = args[0];
AppStorePurchase.NonconsumableIDs = args[1];
Console.WriteLine("IsEnable before Install: " + AppStorePurchase.IsEnable());
AppStorePurchase.Install("Store", "OnPurchase");
Console.WriteLine("IsEnable after Install: " + AppStorePurchase.IsEnable());
Console.WriteLine("StartTransaction(" + args[2] + "): " + AppStorePurchase.StartTransaction(args[2]));
AppStorePurchase.Restore();
