// Stand-in for the rewards web shop of the game's server (the HTTP API whose addresses the server's
// GET_CONFIG "DOI_THUONG" reply gives, authorised by a bearer token the server hands out on
// GET_TRADE_CARD_TOKEN): not a shop. It listens on this machine's loopback, serves the phone-card and
// gift lists it is given, answers a trade that carries a token it issued with a card (serial, code) or
// a delivery code of its own, records the trades and serves them back as the trade history.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace WebShop.StandIn
{
	public class Trade
	{
		public string CommodityCode;
		public string UserId;
		public JsonObject Body;
		// What the history shows: the item's name, the card's serial and code (a gift's delivery code).
		public string Name;
		public string Serial;
		public string Code;
	}

	public sealed class RewardsShop : IDisposable
	{
		public const string CardListPath = "commodities/cards";
		public const string ProductListPath = "commodities/products";
		public const string TradeCardPath = "trade/card";
		public const string TradeProductPath = "trade/product";
		public const string TradeListPath = "trades";

		private readonly HttpListener listener = new HttpListener();
		private readonly object gate = new object();
		private readonly List<string> tokens = new List<string>();
		private readonly JsonArray cards = new JsonArray();
		private readonly JsonArray products = new JsonArray();

		public RewardsShop()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public string BaseUrl { get; }
		public List<Trade> Trades { get; } = new List<Trade>();

		public void AddCard(string commodityCode, string provider, double vnd, double kmk)
		{
			lock (gate)
			{
				cards.Add(new JsonObject { ["commodityCode"] = commodityCode, ["oriValue"] = vnd, ["prices"] = new JsonObject { ["KMK"] = kmk }, ["description"] = new JsonObject { ["provider"] = provider } });
			}
		}

		public void AddProduct(string commodityCode, string title, double kmk, string pictureUrl)
		{
			lock (gate)
			{
				products.Add(new JsonObject { ["commodityCode"] = commodityCode, ["prices"] = new JsonObject { ["KMK"] = kmk }, ["description"] = new JsonObject { ["title"] = title, ["url"] = pictureUrl } });
			}
		}

		// A token for one trade or history call, as the game server hands it to the client.
		public string IssueToken()
		{
			lock (gate)
			{
				string token = "shop-token-" + (tokens.Count + 1);
				tokens.Add(token);
				return token;
			}
		}

		public void Dispose()
		{
			listener.Close();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					return;
				}
				int status;
				string body;
				lock (gate)
				{
					status = Answer(context.Request, out body);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		private int Answer(HttpListenerRequest request, out string body)
		{
			string path = request.Url.AbsolutePath.Trim('/');
			string auth = request.Headers["Authorization"] ?? "";
			bool authorised = auth.StartsWith("Bearer ") && tokens.Contains(auth.Substring(7));
			body = "";
			if (request.HttpMethod == "GET" && (path == CardListPath || path == ProductListPath))
			{
				body = (path == CardListPath ? cards : products).ToJsonString();
				return 200;
			}
			if (path != TradeCardPath && path != TradeProductPath && path != TradeListPath)
			{
				body = "Not found";
				return 404;
			}
			if (!authorised)
			{
				body = "Phiên giao dịch không hợp lệ";
				return 401;
			}
			if (path == TradeListPath)
			{
				JsonArray items = new JsonArray();
				foreach (Trade t in Trades)
				{
					items.Add(new JsonObject { ["createdDate"] = DateTime.Today.ToString("dd/MM/yyyy"), ["name"] = t.Name, ["serial"] = t.Serial, ["code"] = t.Code });
				}
				body = new JsonObject { ["items"] = items }.ToJsonString();
				return 200;
			}
			JsonObject order = JsonNode.Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()) as JsonObject;
			string code = (string)order?["commodityCode"];
			JsonNode item = (path == TradeCardPath ? cards : products).FirstOrDefault(c => (string)c["commodityCode"] == code);
			if (item == null)
			{
				body = "Sản phẩm không tồn tại";
				return 500;
			}
			Trade trade = new Trade { CommodityCode = code, UserId = (string)order["userId"], Body = order, Code = "C" + (100000 + Trades.Count) };
			if (path == TradeCardPath)
			{
				string provider = (string)item["description"]["provider"];
				trade.Name = provider + " " + item["oriValue"];
				trade.Serial = "S" + (900000 + Trades.Count);
				JsonObject card = new JsonObject { ["amount"] = (double)item["oriValue"], ["serial"] = trade.Serial, ["code"] = trade.Code, ["expired"] = DateTime.Today.AddYears(1).ToString("dd/MM/yyyy"), ["provider"] = provider };
				body = new JsonObject { ["cards"] = new JsonArray(card) }.ToJsonString();
			}
			else
			{
				trade.Name = (string)item["description"]["title"];
				trade.Serial = "";
				body = new JsonObject { ["deliveryCode"] = trade.Code }.ToJsonString();
			}
			Trades.Add(trade);
			return 200;
		}
	}
}
