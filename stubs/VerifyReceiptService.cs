// Stand-in for the App Store's verifyReceipt service on localhost: it knows only the receipts that a test registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class VerifyReceiptService
{
	private readonly HttpListener listener = new HttpListener();
	private readonly Dictionary<string, string> receipts = new Dictionary<string, string>();

	public VerifyReceiptService(int port)
	{
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public void Register(string receipt, string productId, string purchaseDate, bool sandbox)
	{
		receipts[(sandbox ? "sandbox" : "buy") + "/" + receipt] = JsonSerializer.Serialize(new { product_id = productId, purchase_date = purchaseDate });
	}

	private async Task Serve()
	{
		while (true)
		{
			HttpListenerContext context = await listener.GetContextAsync();
			string path = context.Request.Url.Segments[1].Split('.')[0];
			string answer = "{\"status\":21002}";
			try
			{
				string data = JsonDocument.Parse(new StreamReader(context.Request.InputStream).ReadToEnd()).RootElement.GetProperty("receipt-data").GetString();
				string receipt = Encoding.ASCII.GetString(Convert.FromBase64String(data));
				if (receipt != string.Empty)
				{
					// A production receipt sent to the sandbox gets 21003 here, where Apple's
					// service answers 21008, and a known receipt carries only product_id and
					// purchase_date.
					answer = receipts.TryGetValue(path + "/" + receipt, out string known) ? "{\"status\":0,\"receipt\":" + known + "}"
						: path == "buy" && receipts.ContainsKey("sandbox/" + receipt) ? "{\"status\":21007}" : "{\"status\":21003}";
				}
			}
			catch (FormatException)
			{
			}
			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.OutputStream.Write(body);
			context.Response.Close();
		}
	}
}
