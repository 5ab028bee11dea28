// Stand-in for the market-data server, which can't be had here: answers the library's packets from a data file.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using miveLia.Helpers;
using nimbleStream.DataStream;
using static System.StringComparison;

namespace Stubs;

// Trades and bars are quoted in lots of one.
record TradedRow
{
	public long QuotationLot => 1;
}

record Trade(string Exchange, string InstrumentIdentifier, DateTime LastTradeTime, double LastTradePrice, long TradedQty, double BuyPrice, long BuyQty, double SellPrice, long SellQty, long OpenInterest) : TradedRow;
record Bar(string Exchange, string InstrumentIdentifier, DateTime LastTradeTime, double Open, double High, double Low, double Close, long TradedQty, long OpenInterest) : TradedRow;
record GreeksRow(string Exchange, string Token, DateTime Timestamp, double[] Values);
record MarketMessage(string Exchange, DateTime ServerTime, string MarketType, string SessionID);
record ExchangeMessage(string Exchange, DateTime ServerTime, string Identifier, string Message);
record InstrumentRow(string Exchange, string Identifier, string InstrumentType, string Product, string Expiry, string OptionType, string StrikePrice)
{
	public DateTime? ExpiryDate => Expiry == null ? null : DateTime.ParseExact(Expiry, "ddMMMyyyy", CultureInfo.InvariantCulture);
}

public class StubServer : IDisposable
{
	const string LicenceRefused = "Refused: the licence server is not available here";
	static readonly string[] GreekNames = "Charm Color DTR Delta Gamma IV IVVwap Speed Theta ThetaGammaRatio ThetaVegaRatio Vanna Vega Veta Volga Zomma".Split(' ');
	readonly string key;
	readonly string serverId;
	readonly List<Trade> trades = new();
	readonly List<GreeksRow> greeks = new();
	readonly List<MarketMessage> marketMessages = new();
	readonly List<ExchangeMessage> exchangeMessages = new();
	readonly List<TcpClient> clients = new();
	TcpListener listener;

	public StubServer(string dataFile, string key, string serverId = null)
	{
		this.key = key;
		this.serverId = serverId;
		foreach (var fields in File.ReadLines(dataFile).Select(line => line.Split(',')))
			switch (fields[0])
			{
				case "T":
					this.trades.Add(new(fields[1], fields[2], ParseTime(fields[3]), ParseNumber(fields[4]), ParseWhole(fields[5]), ParseNumber(fields[6]), ParseWhole(fields[7]), ParseNumber(fields[8]), ParseWhole(fields[9]), ParseWhole(fields[10])));
					break;
				case "G":
					this.greeks.Add(new(fields[1], fields[2], ParseTime(fields[3]), fields[4..].Select(ParseNumber).ToArray()));
					break;
				case "M":
					this.marketMessages.Add(new(fields[1], ParseTime(fields[2]), fields[3], fields[4]));
					break;
				case "E":
					this.exchangeMessages.Add(new(fields[1], ParseTime(fields[2]), fields[3], string.Join(",", fields[4..])));
					break;
			}
	}

	public int Start(int port = 0)
	{
		this.listener = new TcpListener(IPAddress.Loopback, port);
		this.listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
		this.listener.Start();
		var tmpListener = this.listener;
		Task.Run(() => this.AcceptClients(tmpListener));
		return ((IPEndPoint)this.listener.LocalEndpoint).Port;
	}

	public void Stop()
	{
		this.listener?.Stop();
		lock (this.clients)
		{
			this.clients.ForEach(client => client.Close());
			this.clients.Clear();
		}
	}

	public void Dispose() => this.Stop();

	async Task AcceptClients(TcpListener listener)
	{
		// Stop ends the loop: the stopped listener throws.
		try
		{
			for (;;)
			{
				var client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => this.Serve(client));
			}
		}
		catch
		{
		}
	}

	static DateTime ParseTime(string text) => DateTime.ParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	static double ParseNumber(string text) => double.Parse(text, CultureInfo.InvariantCulture);
	static long ParseWhole(string text) => long.Parse(text, CultureInfo.InvariantCulture);
	static bool SameText(string first, string second) => string.Equals(first, second, OrdinalIgnoreCase);
	static bool MatchesFilter(string filter, string value) => string.IsNullOrEmpty(filter) || SameText(filter, value);
	static bool ContainsSearch(string search, string value) => string.IsNullOrEmpty(search) || (value ?? "").Contains(search, OrdinalIgnoreCase);
	static bool InRange(DateTime time, DateTime? from, DateTime? to) => (from == null || time >= from) && (to == null || time <= to);
	static List<TItem> LastMax<TItem>(IEnumerable<TItem> items, int max) => max > 0 ? items.TakeLast(max).ToList() : items.ToList();
	static IEnumerable<string> Values(List<DS_StringType> list) => (list ?? new()).Select(text => text.Value);
	static List<DS_StringType> TextList(IEnumerable<string> values, string search) => values.Where(value => !string.IsNullOrEmpty(value) && ContainsSearch(search, value)).Distinct().OrderBy(value => value, StringComparer.Ordinal).Select(value => new DS_StringType { Value = value }).ToList();

	// Copies the properties of source onto the writable ones of target with the same name and type.
	static TTarget CopyProperties<TTarget>(object source, TTarget target)
	{
		foreach (var property in source.GetType().GetProperties())
			if (target.GetType().GetProperty(property.Name) is { CanWrite: true } targetProperty && targetProperty.PropertyType == property.PropertyType)
				targetProperty.SetValue(target, property.GetValue(source));
		return target;
	}

	static TTarget SetGreeks<TTarget>(TTarget target, GreeksRow row)
	{
		if (row != null)
		{
			CopyProperties(row, target);
			for (int index = 0; index < GreekNames.Length; index++)
				target.GetType().GetProperty(GreekNames[index]).SetValue(target, row.Values[index]);
		}
		return target;
	}

	static TQuote SetQuote<TQuote>(TQuote quote, List<Trade> trades) where TQuote : DS_LastQuoteResult
	{
		var lastTrade = trades[^1];
		var days = trades.GroupBy(trade => trade.LastTradeTime.Date).ToList();
		var lastDay = days[^1].ToList();
		var lastTradeBefore = days.Count > 1 ? days[^2].Last() : null;
		double close = lastTradeBefore?.LastTradePrice ?? 0;
		double value = lastDay.Sum(trade => trade.LastTradePrice * trade.TradedQty);
		long quantity = lastDay.Sum(trade => trade.TradedQty);
		return CopyProperties(new
		{
			LastTradeQty = lastTrade.TradedQty,
			ServerTime = DateTime.Now,
			AverageTradedPrice = value / quantity,
			Close = close,
			High = lastDay.Max(trade => trade.LastTradePrice),
			Low = lastDay.Min(trade => trade.LastTradePrice),
			Open = lastDay[0].LastTradePrice,
			Value = value,
			PriceChange = lastTrade.LastTradePrice - close,
			PriceChangePercentage = close == 0 ? 0 : (lastTrade.LastTradePrice - close) / close * 100,
			TotalQtyTraded = quantity,
			OpenInterestChange = lastTradeBefore == null ? 0 : lastTrade.OpenInterest - lastTradeBefore.OpenInterest
		}, CopyProperties(lastTrade, quote));
	}

	// A bar opens at a whole multiple of its unit; 3 Jan 2000 is a Monday, so weeks open on Mondays.
	static DateTime BarOpenTime(DateTime time, PeriodicityType unit, int period)
	{
		period = Math.Max(period, 1);
		var origin = new DateTime(2000, 1, 3);
		int days = (time.Date - origin).Days;
		int months = (time.Year * 12 + time.Month - 1) / period * period;
		return unit switch
		{
			PeriodicityType.Minute => time.Date.AddMinutes((int)time.TimeOfDay.TotalMinutes / period * period),
			PeriodicityType.Hour => time.Date.AddHours(time.Hour / period * period),
			PeriodicityType.Day => origin.AddDays(days / period * period),
			PeriodicityType.Week => origin.AddDays(days / (7 * period) * 7 * period),
			PeriodicityType.Month => new DateTime(months / 12, months % 12 + 1, 1),
			_ => time
		};
	}

	static List<Bar> Bars(List<Trade> trades, PeriodicityType unit, int period) => trades.GroupBy(trade => BarOpenTime(trade.LastTradeTime, unit, period))
		.Select(group => new Bar(group.First().Exchange, group.First().InstrumentIdentifier, group.Key, group.First().LastTradePrice, group.Max(trade => trade.LastTradePrice),
			group.Min(trade => trade.LastTradePrice), group.Last().LastTradePrice, group.Sum(trade => trade.TradedQty), group.Last().OpenInterest)).ToList();

	// An identifier TYPE_PRODUCT_EXPIRY_OPTIONTYPE_STRIKE gives the instrument's fields; a plain one is type EQ, its own product.
	static InstrumentRow Describe(string exchange, string identifier) => identifier.Split('_') is { Length: > 4 } parts
		? new InstrumentRow(exchange, identifier, parts[0], parts[1], parts[2], parts[3], parts[4])
		: new InstrumentRow(exchange, identifier, "EQ", identifier, null, null, null);

	static DS_LimitationHistory EveryHistoryEnabled()
	{
		var history = new DS_LimitationHistory();
		foreach (var property in typeof(DS_LimitationHistory).GetProperties().Where(property => property.PropertyType == typeof(bool)))
			property.SetValue(history, true);
		return history;
	}

	List<Trade> TradesOf(string exchange, string identifier) => this.trades.Where(trade => SameText(exchange, trade.Exchange) && SameText(identifier, trade.InstrumentIdentifier))
		.OrderBy(trade => trade.LastTradeTime).ToList() is { Count: > 0 } found ? found : throw new Exception($"Unknown instrument {exchange} {identifier}");

	GreeksRow LastGreeks(string exchange, string token) => this.greeks.Where(row => SameText(exchange, row.Exchange) && SameText(token, row.Token)).MaxBy(row => row.Timestamp);

	TTarget GreeksOf<TTarget>(TTarget target, string exchange, string token) => SetGreeks(target, this.LastGreeks(exchange, token) ?? throw new Exception($"Unknown token {exchange} {token}"));

	IEnumerable<InstrumentRow> Instruments(string exchange, string type = null, string product = null, string expiry = null, string optionType = null, string strikePrice = null) =>
		this.trades.Select(trade => (trade.Exchange, trade.InstrumentIdentifier)).Distinct().Select(pair => Describe(pair.Exchange, pair.InstrumentIdentifier))
			.Where(instrument => MatchesFilter(exchange, instrument.Exchange) && MatchesFilter(type, instrument.InstrumentType) && MatchesFilter(product, instrument.Product)
				&& MatchesFilter(expiry, instrument.Expiry) && MatchesFilter(optionType, instrument.OptionType) && MatchesFilter(strikePrice, instrument.StrikePrice));

	IEnumerable<InstrumentRow> OptionChain(string exchange, string product, string expiry, string optionType, string strikePrice) =>
		this.Instruments(exchange, null, product, expiry, optionType, strikePrice).Where(instrument => instrument.OptionType is "CE" or "PE");

	void Serve(TcpClient client)
	{
		lock (this.clients)
			this.clients.Add(client);
		var stream = client.GetStream();
		bool authenticated = false;
		var used = new HashSet<(string Exchange, string Identifier)>();
		List<Trade> UsedTrades(string exchange, string identifier)
		{
			var found = this.TradesOf(exchange, identifier);
			used.Add((found[0].Exchange, found[0].InstrumentIdentifier));
			return found;
		}
		// The connection ends when the client or Stop closes it.
		try
		{
			for (;;)
			{
				var header = new byte[5];
				stream.ReadExactly(header);
				var body = new byte[BitConverter.ToInt32(header, 1)];
				stream.ReadExactly(body);
				byte[] packet = [.. header, .. body];
				IEnumerable<IQuery> answers;
				try
				{
					answers = Answer(packet).ToList();
				}
				catch (Exception exception)
				{
					answers = [new DS_RequestError { PaketID = packet[0], Message = exception.Message }];
				}
				foreach (var answer in answers)
					stream.Write(answer.GetBytes());
			}
		}
		catch
		{
		}
		finally
		{
			client.Close();
			lock (this.clients)
				this.clients.Remove(client);
		}

		IEnumerable<IQuery> Answer(byte[] packet)
		{
			IQuery[] Subscription(bool unsubscribe, Func<IQuery> push)
			{
				IQuery accept = new DS_RequestAcceptResult { PaketID = packet[0] };
				return unsubscribe ? [accept] : [accept, push()];
			}
			DS_LastQuoteResult LastQuote(string exchange, string identifier) => SetQuote(new DS_LastQuoteResult(), UsedTrades(exchange, identifier));
			var query = Activator.CreateInstance(typeof(IQuery).Assembly.GetType("nimbleStream.DataStream.DS_" + (CMD)packet[0]) ?? throw new Exception("Not served: " + packet[0]), packet, null);
			object answer = query switch
			{
				DS_AuthenticateRequest request => (authenticated = request.Key == this.key)
					? this.marketMessages.GroupBy(message => message.Exchange).Select(group => (IQuery)CopyProperties(group.MaxBy(message => message.ServerTime), new DS_LastMarketMessagesResultItem()))
						.Concat(this.exchangeMessages.GroupBy(message => message.Exchange).Select(group => CopyProperties(group.MaxBy(message => message.ServerTime), new DS_LastExchangeMessagesResultItem())))
						.Prepend(new DS_AuthenticateResult { Complete = true, Message = "Authenticated" })
					: new DS_AuthenticateResult { Message = "Wrong key" },
				DS_RegisterApplicationRequest => new DS_RegisterApplicationResult { Message = LicenceRefused },
				DS_DeactivateApplicationRequest => new DS_DeactivateApplicationResult { Message = LicenceRefused },
				DS_ApplicationAccessRequest => new DS_ApplicationAccessResult { ErrorMessage = LicenceRefused },
				_ when !authenticated => throw new Exception("Not authenticated"),
				DS_RealtimeRequest request => Subscription(request.Unsubscribe, () => SetQuote(new DS_RealtimeResult(), UsedTrades(request.Exchange, request.InstrumentIdentifier))),
				DS_RealtimeSnapshotRequest request => Subscription(request.Unsubscribe, () => CopyProperties(Bars(UsedTrades(request.Exchange, request.InstrumentIdentifier), request.Periodicity, request.Period)[^1],
					new DS_RealtimeSnapshotResult { Periodicity = request.Periodicity, Period = request.Period })),
				DS_RealtimeGreeksRequest request => Subscription(request.Unsubscribe, () => this.GreeksOf(new DS_RealtimeGreeksResult(), request.Exchange, request.Token)),
				DS_HistoryRequest request => request.Periodicity == HistoryType.Tick
					? new DS_HistoryTickResult { Result = LastMax(UsedTrades(request.Exchange, request.InstrumentIdentifier).Where(trade => InRange(trade.LastTradeTime, request.From, request.To))
						.Select(trade => CopyProperties(trade, new DS_HistoryTickResultItem())), request.Max) }
					: new DS_HistoryOHLCResult { Result = LastMax(Bars(UsedTrades(request.Exchange, request.InstrumentIdentifier), (PeriodicityType)request.Periodicity, request.Period).Where(bar => InRange(bar.LastTradeTime, request.From, request.To))
						.Select(bar => CopyProperties(bar, new DS_HistoryOHLCResultItem())), request.Max) },
				DS_ExchangesRequest => new DS_ExchangesResult { Result = TextList(this.trades.Select(trade => trade.Exchange).Concat(this.marketMessages.Select(message => message.Exchange)), null) },
				DS_InstrumentTypesRequest request => new DS_InstrumentTypesResult { Result = TextList(this.Instruments(request.Exchange).Select(instrument => instrument.InstrumentType), request.Search) },
				DS_ProductsRequest request => new DS_ProductsResult { Result = TextList(this.Instruments(request.Exchange, request.InstrumentType).Select(instrument => instrument.Product), request.Search) },
				DS_ExpiryDatesRequest request => new DS_ExpiryDatesResult { Result = TextList(this.Instruments(request.Exchange, request.InstrumentType, request.Product).Select(instrument => instrument.Expiry), request.Search) },
				DS_StrikePricesRequest request => new DS_StrikePricesResult { Result = TextList(this.Instruments(request.Exchange, request.InstrumentType, request.Product, request.Expiry, request.OptionType).Select(instrument => instrument.StrikePrice), null) },
				DS_InstrumentsRequest request => CopyProperties(new
				{
					Result = this.Instruments(request.Exchange, request.InstrumentType, request.Product, request.Expiry, request.OptionType, request.StrikePrice)
						.Where(instrument => ContainsSearch(request.Search, instrument.Identifier) && !(request.OnlyActive && instrument.ExpiryDate < DateTime.Today))
						.Select(instrument => CopyProperties(instrument, new DS_InstrumentsResultItem { Name = instrument.Identifier })).ToList()
				}, string.IsNullOrEmpty(request.Search) ? new DS_InstrumentsResult() : new DS_InstrumentsOnSearchResult()),
				DS_LastQuoteRequest request => LastQuote(request.Exchange, request.InstrumentIdentifier),
				DS_LastQuoteArrayRequest request => new DS_LastQuoteArrayResult { Result = Values(request.InstrumentIdentifiers).Select(identifier => LastQuote(request.Exchange, identifier)).ToList() },
				DS_LastQuoteOptionChainRequest request => new DS_LastQuoteOptionChainResult { Result = this.OptionChain(request.Exchange, request.Product, request.Expiry, request.OptionType, request.StrikePrice)
					.Select(instrument => LastQuote(instrument.Exchange, instrument.Identifier)).ToList() },
				DS_SnapshotRequest request => new DS_SnapshotResult { Result = Values(request.InstrumentIdentifiers)
					.Select(identifier => CopyProperties(Bars(UsedTrades(request.Exchange, identifier), request.Periodicity, request.Period)[^1], new DS_SnapshotResultItem())).ToList() },
				DS_ExchangeSnapshotRequest request => new DS_ExchangeSnapshotResult
				{
					Result = this.Instruments(request.Exchange, request.InstrumentType).Where(instrument => ContainsSearch(request.Search, instrument.Identifier))
						.SelectMany(instrument => Bars(this.TradesOf(instrument.Exchange, instrument.Identifier), string.IsNullOrEmpty(request.Periodicity) ? PeriodicityType.Minute : Enum.Parse<PeriodicityType>(request.Periodicity, true), request.Period ?? 1))
						.Where(bar => InRange(bar.LastTradeTime, request.From, request.To)).GroupBy(bar => bar.LastTradeTime).OrderBy(group => group.Key)
						.Select(group => new DS_ExchangeSnapshotResultItem { LastTradeTime = group.Key.ToUnixTime(), Result = group.Select(bar => CopyProperties(bar, new DS_SnapshotResultItem())).ToList() }).ToList()
				},
				DS_LastExchangeMessagesRequest request => new DS_LastExchangeMessagesResult { Result = this.exchangeMessages.Where(message => MatchesFilter(request.Exchange, message.Exchange) && ContainsSearch(request.Search, message.Message))
					.Select(message => CopyProperties(message, new DS_LastExchangeMessagesResultItem())).ToList() },
				DS_LastMarketMessagesRequest request => new DS_LastMarketMessagesResult { Result = this.marketMessages.Where(message => MatchesFilter(request.Exchange, message.Exchange) && ContainsSearch(request.Search, message.MarketType))
					.Select(message => CopyProperties(message, new DS_LastMarketMessagesResultItem())).ToList() },
				DS_LimitationRequest => new DS_LimitationResult
				{
					GeneralParams = new DS_LimitationGeneralParams { Enabled = true },
					AllowedExchanges = TextList(this.trades.Select(trade => trade.Exchange), null).Select(exchange => new DS_LimitationExchange { ExchangeName = exchange.Value,
						UsedInstrumentsInThisSession = used.Where(pair => pair.Exchange == exchange.Value).Select(pair => new DS_StringType { Value = pair.Identifier }).ToList() }).ToList(),
					AllowedFunctions = Enum.GetNames<CMD>().Where(name => name.EndsWith("Request") && !name.StartsWith("Fundamental") && !name.Contains("Application"))
						.Select(name => new DS_LimitationFunction { FunctionName = name[..^"Request".Length], IsEnabled = true }).ToList(),
					HistoryLimitation = EveryHistoryEnabled()
				},
				DS_ServerInfoRequest => new DS_ServerInfoResult { ServerID = this.serverId ?? Environment.MachineName },
				DS_LastQuoteOptionGreeksRequest request => this.GreeksOf(new DS_LastQuoteOptionGreeksResult(), request.Exchange, request.Token),
				DS_LastQuoteArrayOptionGreeksRequest request => new DS_LastQuoteArrayOptionGreeksResult { Result = Values(request.Tokens).Select(token => this.GreeksOf(new DS_LastQuoteOptionGreeksResult(), request.Exchange, token)).ToList() },
				DS_LastQuoteOptionGreeksChainRequest request => new DS_LastQuoteOptionGreeksChainResult { Result = this.OptionChain(request.Exchange, request.Product, request.Expiry, request.OptionType, request.StrikePrice)
					.Select(instrument => SetGreeks(CopyProperties(LastQuote(instrument.Exchange, instrument.Identifier), new DS_LastQuoteOptionGreeksChainResultItem()), this.LastGreeks(instrument.Exchange, instrument.Identifier))).ToList() },
				_ => throw new Exception("Not served: " + packet[0])
			};
			answer.GetType().GetProperty("Request")?.SetValue(answer, query);
			return answer as IEnumerable<IQuery> ?? [(IQuery)answer];
		}
	}
}
