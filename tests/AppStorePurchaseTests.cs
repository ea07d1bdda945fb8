/*
 * Checks AppStorePurchase against the BillingPlugin stub, whose static fields record what reaches
 * it. The static constructor takes the readings from before Install and then installs once for the
 * run, and Paid, once set, stays true for every later test.
 */
using Xunit;

public class AppStorePurchaseTests
{
	private static readonly bool enabledBeforeInstall;
	private static readonly bool restoredBeforeInstall;

	// The installed plugin stays for the whole run, so the steps before Install run first, once.
	static AppStorePurchaseTests()
	{
		enabledBeforeInstall = AppStorePurchase.IsEnable();
		AppStorePurchase.Restore();
		restoredBeforeInstall = BillingPlugin.Restored;
		AppStorePurchase.ConsumableIDs = "gem,coin";
		AppStorePurchase.NonconsumableIDs = "noads";
		AppStorePurchase.Install("Store", "OnPurchase");
	}

	[Fact]
	public void InstallEnablesBillingAndBuyingAnswersUnpaidUntilPaid()
	{
		Assert.False(enabledBeforeInstall);
		// The expected array follows Install's parameter order, with the key placeholder third.
		Assert.Equal(new[] { "Store", "OnPurchase", "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY", "gem,coin", "noads" }, BillingPlugin.Received);
		Assert.True(AppStorePurchase.IsEnable());
		// The stub answers with Paid, still false here, so only the second purchase succeeds.
		Assert.False(AppStorePurchase.StartTransaction("gem"));
		BillingPlugin.Paid = true;
		Assert.True(AppStorePurchase.StartTransaction("gem"));
	}

	[Fact]
	public void RestoreReachesThePluginOnlyOnceInstalled()
	{
		Assert.False(restoredBeforeInstall);
		AppStorePurchase.Restore();
		Assert.True(BillingPlugin.Restored);
	}
}
