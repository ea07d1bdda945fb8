/*
 * Runs AppStoreReciept.VerifyReciept against a local VerifyReceiptService, which the WWW stub
 * reaches through UNITY_WWW_HOST. Verify drains the coroutine and records the status at each
 * yield. This lets a test see an intermediate answer, such as 21007 from the production path,
 * before the final one. Registered receipts stay in the shared service for the whole class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AppStoreRecieptTests
{
	/// <summary>
	/// Static, so one listener on 8556 serves every test. xUnit builds a new instance per test, so
	/// statusAtEachYield starts empty each time.
	/// </summary>
	private static readonly VerifyReceiptService service = new VerifyReceiptService(8556);

	private readonly List<int> statusAtEachYield = new List<int>();

	private AppStoreReciept Verify(string receipt, string host = "http://localhost:8556/")
	{
		// The variable is process-wide, and the WWW stub reads it on every request, so each call
		// sets it again.
		Environment.SetEnvironmentVariable("UNITY_WWW_HOST", host);
		AppStoreReciept reciept = ScriptableObject.CreateInstance<AppStoreReciept>();
		reciept.SetReciept(receipt);
		IEnumerator verify = reciept.VerifyReciept();
		while (verify.MoveNext())
		{
			statusAtEachYield.Add(reciept.status);
		}
		return reciept;
	}

	[Fact]
	public void ProductionReceiptGivesItsProductAndDate()
	{
		service.Register("prod receipt", "gem", "2026-12-01 10:00:00 Etc/GMT", false);
		AppStoreReciept reciept = Verify("prod receipt");
		Assert.Equal(0, reciept.status);
		Assert.Equal("gem", reciept.productID);
		Assert.Equal("2026-12-01 10:00:00 Etc/GMT", reciept.purchaseDate);
		Assert.False(reciept.parseError);
		Assert.False(reciept.httpError);
	}

	[Fact]
	public void SandboxReceiptIsVerifiedAgainstSandbox()
	{
		service.Register("test receipt", "coin", "2026-12-02 11:00:00 Etc/GMT", true);
		AppStoreReciept reciept = Verify("test receipt");
		Assert.Contains(21007, statusAtEachYield);
		Assert.Equal(0, reciept.status);
		Assert.Equal("coin", reciept.productID);
	}

	[Fact]
	public void UnknownReceiptIsAParseError()
	{
		// Nothing registers this receipt, so the stub service answers 21003.
		AppStoreReciept reciept = Verify("unknown receipt");
		Assert.Equal(21003, reciept.status);
		Assert.True(reciept.parseError);
		Assert.Null(reciept.productID);
	}

	[Fact]
	public void ClosedPortIsAnHttpError()
	{
		// No listener runs on 8557, so the WWW stub catches the failed connection and fills in its
		// error.
		AppStoreReciept reciept = Verify("prod receipt", "http://localhost:8557/");
		Assert.True(reciept.httpError);
		Assert.Equal(-1, reciept.status);
	}
}
