// Stand-in for the market-data server, which can't be had here: answers the library's packets from a data file.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using nimbleStream.DataStream;
using static System.StringComparison;

namespace Stubs;

record B { public long QuotationLot => 1; }
record Tr(string Exchange, string InstrumentIdentifier, DateTime LastTradeTime, double LastTradePrice, long TradedQty, double BuyPrice, long BuyQty, double SellPrice, long SellQty, long OpenInterest) : B;
record Bar(string Exchange, string InstrumentIdentifier, DateTime LastTradeTime, double Open, double High, double Low, double Close, long TradedQty, long OpenInterest) : B;
record Gk(string Exchange, string Token, DateTime Timestamp, double[] V);
record Mk(string Exchange, DateTime ServerTime, string MarketType, string SessionID);
record Ex(string Exchange, DateTime ServerTime, string Identifier, string Message);
record In(string Exchange, string Identifier, string InstrumentType, string Product, string Expiry, string OptionType, string StrikePrice)
{
	public DateTime? Ex => Expiry == null ? null : DateTime.ParseExact(Expiry, "ddMMMyyyy", CultureInfo.InvariantCulture);
}

public class StubServer : IDisposable
{
	const string NL = "Refused: the licence server is not available here";
	static readonly string[] GN = "Charm Color DTR Delta Gamma IV IVVwap Speed Theta ThetaGammaRatio ThetaVegaRatio Vanna Vega Veta Volga Zomma".Split(' ');
	readonly string key, id;
	readonly List<Tr> T = new();
	readonly List<Gk> G = new();
	readonly List<Mk> M = new();
	readonly List<Ex> E = new();
	readonly List<TcpClient> cs = new();
	TcpListener l;

	public StubServer(string dataFile, string key, string id = null)
	{
		this.key = key; this.id = id;
		var I = CultureInfo.InvariantCulture;
		DateTime D(string s) => DateTime.ParseExact(s, "yyyy-MM-dd HH:mm:ss", I);
		double N(string s) => double.Parse(s, I);
		long Lg(string s) => long.Parse(s, I);
		foreach (var f in File.ReadLines(dataFile).Select(s => s.Split(',')))
			switch (f[0])
			{
				case "T": T.Add(new(f[1], f[2], D(f[3]), N(f[4]), Lg(f[5]), N(f[6]), Lg(f[7]), N(f[8]), Lg(f[9]), Lg(f[10]))); break;
				case "G": G.Add(new(f[1], f[2], D(f[3]), f[4..].Select(N).ToArray())); break;
				case "M": M.Add(new(f[1], D(f[2]), f[3], f[4])); break;
				case "E": E.Add(new(f[1], D(f[2]), f[3], string.Join(",", f[4..]))); break;
			}
	}

	public int Start(int port = 0)
	{
		l = new TcpListener(IPAddress.Loopback, port);
		l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
		l.Start();
		Task.Run(async () => { try { for (;;) { var c = await l.AcceptTcpClientAsync(); _ = Task.Run(() => Serve(c)); } } catch { } });
		return ((IPEndPoint)l.LocalEndpoint).Port;
	}

	public void Stop()
	{
		l?.Stop();
		lock (cs) { cs.ForEach(c => c.Close()); cs.Clear(); }
	}

	public void Dispose() => Stop();

	static bool Eq(string a, string b) => string.Equals(a, b, OrdinalIgnoreCase);
	static bool F(string f, string v) => string.IsNullOrEmpty(f) || Eq(f, v);
	static bool Sr(string s, string v) => string.IsNullOrEmpty(s) || (v ?? "").Contains(s, OrdinalIgnoreCase);
	static bool Rg(DateTime t, DateTime? f, DateTime? to) => (f == null || t >= f) && (to == null || t <= to);
	static List<X> Mx<X>(IEnumerable<X> v, int max) => max > 0 ? v.TakeLast(max).ToList() : v.ToList();
	static IEnumerable<string> Ids(List<DS_StringType> v) => (v ?? new()).Select(s => s.Value);
	static List<DS_StringType> L(IEnumerable<string> v, string s) => v.Where(x => !string.IsNullOrEmpty(x) && Sr(s, x)).Distinct().OrderBy(x => x, StringComparer.Ordinal).Select(x => new DS_StringType { Value = x }).ToList();

	// copies the properties of s onto the writable ones of d with the same name and type
	static X C<X>(object s, X d)
	{
		foreach (var p in s.GetType().GetProperties())
			if (d.GetType().GetProperty(p.Name) is { CanWrite: true } q && q.PropertyType == p.PropertyType)
				q.SetValue(d, p.GetValue(s));
		return d;
	}

	static X Gs<X>(X o, Gk g)
	{
		if (g != null) { C(g, o); for (int i = 0; i < 16; i++) o.GetType().GetProperty(GN[i]).SetValue(o, g.V[i]); }
		return o;
	}

	static X Q<X>(X o, List<Tr> ts) where X : DS_LastQuoteResult
	{
		var t = ts[^1];
		var ds = ts.GroupBy(x => x.LastTradeTime.Date).ToList();
		var d = ds[^1].ToList();
		var p = ds.Count > 1 ? ds[^2].Last() : null;
		double c = p?.LastTradePrice ?? 0, v = d.Sum(x => x.LastTradePrice * x.TradedQty);
		long n = d.Sum(x => x.TradedQty);
		return C(new
		{
			LastTradeQty = t.TradedQty, ServerTime = DateTime.Now, AverageTradedPrice = v / n, Close = c, High = d.Max(x => x.LastTradePrice),
			Low = d.Min(x => x.LastTradePrice), Open = d[0].LastTradePrice, Value = v, PriceChange = t.LastTradePrice - c,
			PriceChangePercentage = c == 0 ? 0 : (t.LastTradePrice - c) / c * 100, TotalQtyTraded = n,
			OpenInterestChange = p == null ? 0 : t.OpenInterest - p.OpenInterest
		}, C(t, o));
	}

	static DateTime Op(DateTime t, int u, int p)
	{
		p = Math.Max(p, 1);
		var o = new DateTime(2000, 1, 3);
		int d = (t.Date - o).Days, m = (t.Year * 12 + t.Month - 1) / p * p;
		return u switch
		{
			1 => t.Date.AddMinutes((int)t.TimeOfDay.TotalMinutes / p * p),
			2 => t.Date.AddHours(t.Hour / p * p),
			3 => o.AddDays(d / p * p),
			4 => o.AddDays(d / (7 * p) * 7 * p),
			5 => new DateTime(m / 12, m % 12 + 1, 1),
			_ => t
		};
	}

	static List<Bar> Bars(List<Tr> ts, int u, int p) => ts.GroupBy(t => Op(t.LastTradeTime, u, p)).Select(g => new Bar(g.First().Exchange, g.First().InstrumentIdentifier, g.Key,
		g.First().LastTradePrice, g.Max(t => t.LastTradePrice), g.Min(t => t.LastTradePrice), g.Last().LastTradePrice, g.Sum(t => t.TradedQty), g.Last().OpenInterest)).ToList();

	List<Tr> Trs(string x, string i) => T.Where(t => Eq(x, t.Exchange) && Eq(i, t.InstrumentIdentifier)).OrderBy(t => t.LastTradeTime).ToList() is { Count: > 0 } r ? r : throw new Exception($"Unknown instrument {x} {i}");

	Gk Gl(string x, string tok) => G.Where(g => Eq(x, g.Exchange) && Eq(tok, g.Token)).MaxBy(g => g.Timestamp);

	X Gr<X>(X o, string x, string tok) => Gs(o, Gl(x, tok) ?? throw new Exception($"Unknown token {x} {tok}"));

	IEnumerable<In> Is(string x, string ty = null, string pr = null, string ex = null, string op = null, string st = null) =>
		T.Select(t => (t.Exchange, t.InstrumentIdentifier)).Distinct().Select(t => t.InstrumentIdentifier.Split('_') is { Length: > 4 } s
			? new In(t.Exchange, t.InstrumentIdentifier, s[0], s[1], s[2], s[3], s[4]) : new In(t.Exchange, t.InstrumentIdentifier, "EQ", t.InstrumentIdentifier, null, null, null))
		.Where(i => F(x, i.Exchange) && F(ty, i.InstrumentType) && F(pr, i.Product) && F(ex, i.Expiry) && F(op, i.OptionType) && F(st, i.StrikePrice));

	IEnumerable<In> Ch(string x, string pr, string ex, string op, string st) => Is(x, null, pr, ex, op, st).Where(i => i.OptionType is "CE" or "PE");

	void Serve(TcpClient c)
	{
		lock (cs) cs.Add(c);
		var s = c.GetStream();
		var k = new object();
		bool au = false;
		var used = new HashSet<(string, string)>();
		List<Tr> Tu(string x, string i) { var r = Trs(x, i); used.Add((r[0].Exchange, r[0].InstrumentIdentifier)); return r; }
		try
		{
			for (;;)
			{
				var h = new byte[5];
				s.ReadExactly(h);
				var b = new byte[BitConverter.ToInt32(h, 1)];
				s.ReadExactly(b);
				byte[] pk = [.. h, .. b];
				IEnumerable<IQuery> a;
				try { a = H(pk).ToList(); }
				catch (Exception e) { a = [new DS_RequestError { PaketID = pk[0], Message = e.Message }]; }
				lock (k) foreach (var q in a) s.Write(q.GetBytes());
			}
		}
		catch { }
		finally { c.Close(); lock (cs) cs.Remove(c); }

		IEnumerable<IQuery> H(byte[] pk)
		{
			IQuery[] Sub(bool u, Func<IQuery> push) { IQuery a = new DS_RequestAcceptResult { PaketID = pk[0] }; return u ? [a] : [a, push()]; }
			DS_LastQuoteResult Lq(string x, string i) => Q(new DS_LastQuoteResult(), Tu(x, i));
			var q = Activator.CreateInstance(typeof(IQuery).Assembly.GetType("nimbleStream.DataStream.DS_" + (CMD)pk[0]) ?? throw new Exception("Not served: " + pk[0]), pk, null);
			object o = q switch
			{
				DS_AuthenticateRequest r => (au = r.Key == key)
					? M.GroupBy(m => m.Exchange).Select(g => (IQuery)C(g.MaxBy(m => m.ServerTime), new DS_LastMarketMessagesResultItem()))
						.Concat(E.GroupBy(e => e.Exchange).Select(g => C(g.MaxBy(e => e.ServerTime), new DS_LastExchangeMessagesResultItem())))
						.Prepend(new DS_AuthenticateResult { Complete = true, Message = "Authenticated" })
					: new DS_AuthenticateResult { Message = "Wrong key" },
				DS_RegisterApplicationRequest => new DS_RegisterApplicationResult { Message = NL },
				DS_DeactivateApplicationRequest => new DS_DeactivateApplicationResult { Message = NL },
				DS_ApplicationAccessRequest => new DS_ApplicationAccessResult { ErrorMessage = NL },
				_ when !au => throw new Exception("Not authenticated"),
				DS_RealtimeRequest r => Sub(r.Unsubscribe, () => Q(new DS_RealtimeResult(), Tu(r.Exchange, r.InstrumentIdentifier))),
				DS_RealtimeSnapshotRequest r => Sub(r.Unsubscribe, () => C(Bars(Tu(r.Exchange, r.InstrumentIdentifier), (int)r.Periodicity, r.Period)[^1],
					new DS_RealtimeSnapshotResult { Periodicity = r.Periodicity, Period = r.Period })),
				DS_RealtimeGreeksRequest r => Sub(r.Unsubscribe, () => Gr(new DS_RealtimeGreeksResult(), r.Exchange, r.Token)),
				DS_HistoryRequest r => r.Periodicity == HistoryType.Tick
					? new DS_HistoryTickResult { Result = Mx(Tu(r.Exchange, r.InstrumentIdentifier).Where(t => Rg(t.LastTradeTime, r.From, r.To)).Select(t => C(t, new DS_HistoryTickResultItem())), r.Max) }
					: new DS_HistoryOHLCResult { Result = Mx(Bars(Tu(r.Exchange, r.InstrumentIdentifier), (int)r.Periodicity, r.Period).Where(t => Rg(t.LastTradeTime, r.From, r.To)).Select(t => C(t, new DS_HistoryOHLCResultItem())), r.Max) },
				DS_ExchangesRequest => new DS_ExchangesResult { Result = L(T.Select(t => t.Exchange).Concat(M.Select(m => m.Exchange)), null) },
				DS_InstrumentTypesRequest r => new DS_InstrumentTypesResult { Result = L(Is(r.Exchange).Select(i => i.InstrumentType), r.Search) },
				DS_ProductsRequest r => new DS_ProductsResult { Result = L(Is(r.Exchange, r.InstrumentType).Select(i => i.Product), r.Search) },
				DS_ExpiryDatesRequest r => new DS_ExpiryDatesResult { Result = L(Is(r.Exchange, r.InstrumentType, r.Product).Select(i => i.Expiry), r.Search) },
				DS_StrikePricesRequest r => new DS_StrikePricesResult { Result = L(Is(r.Exchange, r.InstrumentType, r.Product, r.Expiry, r.OptionType).Select(i => i.StrikePrice), null) },
				DS_InstrumentsRequest r => C(new { Result = Is(r.Exchange, r.InstrumentType, r.Product, r.Expiry, r.OptionType, r.StrikePrice).Where(i => Sr(r.Search, i.Identifier) && !(r.OnlyActive && i.Ex < DateTime.Today))
					.Select(i => C(i, new DS_InstrumentsResultItem { Name = i.Identifier })).ToList() }, string.IsNullOrEmpty(r.Search) ? new DS_InstrumentsResult() : new DS_InstrumentsOnSearchResult()),
				DS_LastQuoteRequest r => Lq(r.Exchange, r.InstrumentIdentifier),
				DS_LastQuoteArrayRequest r => new DS_LastQuoteArrayResult { Result = Ids(r.InstrumentIdentifiers).Select(i => Lq(r.Exchange, i)).ToList() },
				DS_LastQuoteOptionChainRequest r => new DS_LastQuoteOptionChainResult { Result = Ch(r.Exchange, r.Product, r.Expiry, r.OptionType, r.StrikePrice).Select(i => Lq(i.Exchange, i.Identifier)).ToList() },
				DS_SnapshotRequest r => new DS_SnapshotResult { Result = Ids(r.InstrumentIdentifiers).Select(i => C(Bars(Tu(r.Exchange, i), (int)r.Periodicity, r.Period)[^1], new DS_SnapshotResultItem())).ToList() },
				DS_ExchangeSnapshotRequest r => new DS_ExchangeSnapshotResult
				{
					Result = Is(r.Exchange, r.InstrumentType).Where(i => Sr(r.Search, i.Identifier))
						.SelectMany(i => Bars(Trs(i.Exchange, i.Identifier), (r.Periodicity ?? "").ToUpper() switch { "HOUR" => 2, "DAY" => 3, _ => 1 }, r.Period ?? 1))
						.Where(b => Rg(b.LastTradeTime, r.From, r.To)).GroupBy(b => b.LastTradeTime).OrderBy(g => g.Key)
						.Select(g => new DS_ExchangeSnapshotResultItem { LastTradeTime = (long)(g.Key - new DateTime(1970, 1, 1)).TotalSeconds, Result = g.Select(b => C(b, new DS_SnapshotResultItem())).ToList() }).ToList()
				},
				DS_LastExchangeMessagesRequest r => new DS_LastExchangeMessagesResult { Result = E.Where(e => F(r.Exchange, e.Exchange) && Sr(r.Search, e.Message)).Select(e => C(e, new DS_LastExchangeMessagesResultItem())).ToList() },
				DS_LastMarketMessagesRequest r => new DS_LastMarketMessagesResult { Result = M.Where(m => F(r.Exchange, m.Exchange) && Sr(r.Search, m.MarketType)).Select(m => C(m, new DS_LastMarketMessagesResultItem())).ToList() },
				DS_LimitationRequest => new DS_LimitationResult
				{
					GeneralParams = new DS_LimitationGeneralParams { Enabled = true },
					AllowedExchanges = L(T.Select(t => t.Exchange), null).Select(x => new DS_LimitationExchange { ExchangeName = x.Value, UsedInstrumentsInThisSession = used.Where(u => u.Item1 == x.Value).Select(u => new DS_StringType { Value = u.Item2 }).ToList() }).ToList(),
					AllowedFunctions = Enum.GetNames<CMD>().Where(n => n.EndsWith("Request") && !n.StartsWith("Fund") && !n.Contains("Applic")).Select(n => new DS_LimitationFunction { FunctionName = n[..^7], IsEnabled = true }).ToList(),
					HistoryLimitation = typeof(DS_LimitationHistory).GetProperties().Where(p => p.PropertyType == typeof(bool)).Aggregate(new DS_LimitationHistory(), (h, p) => { p.SetValue(h, true); return h; })
				},
				DS_ServerInfoRequest => new DS_ServerInfoResult { ServerID = id ?? Environment.MachineName },
				DS_LastQuoteOptionGreeksRequest r => Gr(new DS_LastQuoteOptionGreeksResult(), r.Exchange, r.Token),
				DS_LastQuoteArrayOptionGreeksRequest r => new DS_LastQuoteArrayOptionGreeksResult { Result = Ids(r.Tokens).Select(t => Gr(new DS_LastQuoteOptionGreeksResult(), r.Exchange, t)).ToList() },
				DS_LastQuoteOptionGreeksChainRequest r => new DS_LastQuoteOptionGreeksChainResult { Result = Ch(r.Exchange, r.Product, r.Expiry, r.OptionType, r.StrikePrice).Select(i => Gs(C(Lq(i.Exchange, i.Identifier), new DS_LastQuoteOptionGreeksChainResultItem()), Gl(i.Exchange, i.Identifier))).ToList() },
				_ => throw new Exception("Not served: " + pk[0])
			};
			o.GetType().GetProperty("Request")?.SetValue(o, q);
			return o as IEnumerable<IQuery> ?? [(IQuery)o];
		}
	}
}
