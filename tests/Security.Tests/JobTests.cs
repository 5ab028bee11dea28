/*
 * Drives a client wrapper against an in-process stub server and checks the callbacks it raises.
 * Each client's callback interface is a Recorder proxy that logs every call, and tests block in
 * Wait until the n-th call of a name arrives. A class fixture runs one server for the whole class.
 * xUnit builds a new JobTests for each test, so every test opens its own authenticated client, and
 * Dispose disconnects all of them. Before a test counts pushes, it waits for a later answer with
 * AnswerAfterTheAccept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using miveLia;
using miveLia.Result;
using nimbleStreamClient;
using Stubs;
using Xunit;

namespace Security.Tests
{
	/// <summary>
	/// Records every callback, so a test can wait for the n-th call of one
	/// </summary>
	public class Recorder : DispatchProxy
	{
		/// <summary>
		/// Holds each callback name with its argument array, in arrival order. The list is also the
		/// monitor that Invoke and Wait share.
		/// </summary>
		readonly List<KeyValuePair<string, object[]>> _calls = new List<KeyValuePair<string, object[]>>();

		/// <summary>
		/// Runs on whichever thread raises the callback. It records the call and wakes every waiter
		/// so each can rescan the list.
		/// </summary>
		protected override object Invoke(MethodInfo method, object[] args)
		{
			lock (_calls)
			{
				_calls.Add(new KeyValuePair<string, object[]>(method.Name, args));
				Monitor.PulseAll(_calls);
			}
			return null;
		}

		public object[] Wait(string name, int count = 1)
		{
			// The deadline is fixed once, so repeated wakeups cannot stretch the ten-second limit.
			var end = DateTime.UtcNow.AddSeconds(10);
			lock (_calls)
				while (true)
				{
					// Skip(count - 1) picks the count-th call of that name; for example, count 2
					// skips the first authentication result and returns the second. If too few
					// calls have arrived, FirstOrDefault yields a default pair whose Value is
					// null, which the next check reads as not yet arrived.
					var found = _calls.Where(call => call.Key == name).Skip(count - 1).FirstOrDefault();
					if (found.Value != null)
						return found.Value;
					// The message lists every call name recorded so far, to show what arrived
					// instead.
					if (DateTime.UtcNow > end)
						throw new TimeoutException("No call " + count + " of " + name + " in " + string.Join(", ", _calls.Select(call => call.Key)));
					// Monitor.Wait releases the lock so Invoke can add calls. The 100 ms cap makes
					// the loop recheck the deadline even when no pulse comes.
					Monitor.Wait(_calls, 100);
				}
		}

		/// <summary>
		/// Counts only the calls that have arrived so far, so callers first wait for a later
		/// answer.
		/// </summary>
		public int Count(string name)
		{
			lock (_calls)
				return _calls.Count(call => call.Key == name);
		}
	}

	public class ServerFixture : IDisposable
	{
		/// <summary>
		/// The file is read from beside the test binaries, and the reconnect test starts a second
		/// server on the same file.
		/// </summary>
		public static readonly string Data = Path.Combine(AppContext.BaseDirectory, "market.csv");
		/// <summary>
		/// The third argument is the ServerID that ServerInfoGivesTheServerId expects.
		/// </summary>
		public readonly StubServer Server = new StubServer(Data, "KEY", "stand-in");
		public readonly int Port;

		public ServerFixture()
		{
			Port = Server.Start();
		}

		public void Dispose()
		{
			Server.Stop();
		}
	}

	public class JobTests : IClassFixture<ServerFixture>, IDisposable
	{
		/// <summary>
		/// Holds every client that Open creates, including failed and unauthenticated ones, so
		/// Dispose reaches them all.
		/// </summary>
		readonly List<ClientWrapper> _wrappers = new List<ClientWrapper>();
		readonly int _port;
		readonly ClientWrapper _wrapper;
		readonly Recorder _calls;

		public JobTests(ServerFixture fixture)
		{
			_port = fixture.Port;
			_calls = Open(_port, "KEY", out _wrapper);
		}

		public void Dispose()
		{
			_wrappers.ForEach(wrapper => wrapper.Disconnect());
		}

		/// <summary>
		/// The proxy is created for ICallbackService and cast through object to Recorder, because
		/// Create returns the interface type. With a null key, Open only starts the connect, and
		/// the caller must wait for OnConnectComple itself. With a key, Open waits for the
		/// authentication result and, only on success, for the pushed last exchange message, so
		/// that push cannot race a test's own requests.
		/// </summary>
		Recorder Open(int port, string key, out ClientWrapper wrapper)
		{
			var callback = DispatchProxy.Create<ICallbackService, Recorder>();
			wrapper = new ClientWrapper();
			_wrappers.Add(wrapper);
			wrapper.Connect(callback, "127.0.0.1", port, true);
			var calls = (Recorder)(object)callback;
			if (key != null)
			{
				wrapper.Authenticate(key);
				if (((OperationResult)calls.Wait("OnAuthenticateResult")[0]).Success)
					calls.Wait("OnLastExchangeMessageResult");
			}
			return calls;
		}

		/// <summary>
		/// Returns seconds since the Unix epoch for a day, hour and minute in the fixed year and
		/// month, taking the time as UTC. For example, Unix(11, 9, 20) is exactly 300 more than
		/// Unix(11, 9, 15).
		/// </summary>
		static long Unix(int day, int hour, int minute = 0)
		{
			return (long)(new DateTime(2026, 12, day, hour, minute, 0) - new DateTime(1970, 1, 1)).TotalSeconds;
		}

		/// <summary>
		/// List callbacks carry the array at index 1 and its count at index 2; the assert checks
		/// that the two agree.
		/// </summary>
		static T[] Items<T>(object[] args)
		{
			Assert.Equal(((T[])args[1]).Length, (int)args[2]);
			return (T[])args[1];
		}

		/// <summary>
		/// The stand-in answers in order: once this answer is in, a push that followed an accept is in too
		/// </summary>
		void AnswerAfterTheAccept()
		{
			_wrapper.GetServerInfo();
			_calls.Wait("OnServerInfoResult");
		}

		const string Call = "OPTIDX_NIFTY_29JAN2099_CE_24000";

		[Fact]
		public void ConnectFailsWithNothingListeningAndReconnectsWhenTheServerIsBack()
		{
			// Binding to port 0 lets the OS choose a free port, and stopping the listener leaves
			// nothing listening there, so the connect must fail.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			var failed = Open(freePort, null, out _);
			Assert.False(((OperationResult)failed.Wait("OnConnectFailed")[0]).Success);
			Assert.Equal(1, failed.Count("OnBeginConnect"));

			// Uses a second server so that stopping it leaves the shared one running.
			using (var server = new StubServer(ServerFixture.Data, "KEY"))
			{
				var port = server.Start();
				var calls = Open(port, "KEY", out var wrapper);
				wrapper.SubscribeRealtime("NSE", "SBIN");
				calls.Wait("OnRealtimeResult");
				server.Stop();
				calls.Wait("OnReconnecting");
				// Restarting on the same port lets the reconnect succeed. A second connect, a
				// second successful authentication and a second realtime push show that the client
				// logs in again and replays the subscription without being asked.
				server.Start(port);
				calls.Wait("OnConnectComple", 2);
				Assert.True(((OperationResult)calls.Wait("OnAuthenticateResult", 2)[0]).Success);
				calls.Wait("OnRealtimeResult", 2);
				wrapper.Disconnect();
			}
		}

		[Fact]
		public void WrongKeyFailsAndRightKeyReplaysStoredSubscriptions()
		{
			var calls = Open(_port, "WRONG", out var wrapper);
			var failed = (OperationResult)calls.Wait("OnAuthenticateResult")[0];
			Assert.False(failed.Success);
			Assert.Contains("Wrong key", failed.Message);
			// The subscription is refused while the client is unauthenticated, yet the greeks push
			// that follows the right key shows it was stored and replayed.
			wrapper.SubscribeRealtimeGreeks("NFO", Call);
			calls.Wait("OnRequestErrorResult");
			wrapper.Authenticate("KEY");
			Assert.True(((OperationResult)calls.Wait("OnAuthenticateResult", 2)[0]).Success);
			Assert.Equal(Call, ((Greeks)calls.Wait("OnRealtimeGreeksResult")[1]).Token);
		}

		[Fact]
		public void RealtimeSubscriptionPushesTheQuoteOnceAndUnsubscribes()
		{
			_wrapper.SubscribeRealtime("NSE", "SBIN");
			_wrapper.SubscribeRealtime("NSE", "SBIN");
			var quote = (Quote)_calls.Wait("OnRealtimeResult")[1];
			Assert.Equal(812, quote.LastTradePrice);
			Assert.Equal(Unix(11, 11, 30), quote.LastTradeTime);
			_wrapper.UnSubscribeRealtime("NSE", "SBIN");
			// Waiting for this accept and then for a later answer lets the count below include any
			// push the server sent.
			_calls.Wait("OnRequestAcceptResult", 2);
			AnswerAfterTheAccept();
			// A count of one shows that neither the repeated subscribe nor the unsubscribe
			// produced another quote.
			Assert.Equal(1, _calls.Count("OnRealtimeResult"));
		}

		[Fact]
		public void SnapshotSubscriptionsPushTheLastBarOfTheirPeriod()
		{
			_wrapper.SubscribeSnapshot("NSE", "SBIN", _wrapper.PERIODICITY_DAY);
			var day = (Snapshot)_calls.Wait("OnRealtimeSnapshotResult")[1];
			Assert.Equal(new[] { 806.0, 812, 806, 812 }, new[] { day.Open, day.High, day.Low, day.Close });
			Assert.Equal(300, day.TradedQty);
			// With period 2, the bar is stamped 10:00 on day 11, the two-hour boundary just before
			// the 11:30 trade.
			_wrapper.SubscribeSnapshot("NSE", "SBIN", _wrapper.PERIODICITY_HOUR, 2);
			var hours = (Snapshot)_calls.Wait("OnRealtimeSnapshotResult", 2)[1];
			Assert.Equal(Unix(11, 10), hours.LastTradeTime);
			Assert.Equal(2, hours.Period);
			_wrapper.UnSubscribeSnapshot("NSE", "SBIN", _wrapper.PERIODICITY_HOUR, 2);
			// The third accept follows two subscribes and one unsubscribe; a count of two
			// afterwards means no snapshot came after the unsubscribe.
			_calls.Wait("OnRequestAcceptResult", 3);
			AnswerAfterTheAccept();
			Assert.Equal(2, _calls.Count("OnRealtimeSnapshotResult"));
		}

		[Fact]
		public void GreeksSubscriptionPushesTheNewestGreeks()
		{
			_wrapper.SubscribeRealtimeGreeks("NFO", Call);
			var greeks = (Greeks)_calls.Wait("OnRealtimeGreeksResult")[1];
			Assert.Equal(0.6, greeks.Delta);
			Assert.Equal(14.2, greeks.IV);
			_wrapper.UnSubscribeRealtimeGreeks("NFO", Call);
			_calls.Wait("OnRequestAcceptResult", 2);
			AnswerAfterTheAccept();
			Assert.Equal(1, _calls.Count("OnRealtimeGreeksResult"));
		}

		[Fact]
		public void TickHistoryReturnsEveryTradeWithTheRequestId()
		{
			_wrapper.GetHistory(_wrapper.PERIODICITY_TICK, "NSE", "SBIN", "ticks");
			// History callbacks carry the request at index 1, the data at index 2 and the caller's
			// request id at index 4.
			var args = _calls.Wait("OnHistoryTickResult");
			var ticks = (HistoryTick[])args[2];
			Assert.Equal("ticks", args[4]);
			Assert.Equal(6, ticks.Length);
			Assert.Equal(800, ticks[0].LastTradePrice);
			Assert.Equal(799, ticks[0].BuyPrice);
		}

		[Fact]
		public void BarHistoryKeepsTheDateRangeAndTheLastMax()
		{
			// Asks for five-minute bars between hour 0 and hour 23 of day 11.
			_wrapper.GetHistory(_wrapper.PERIODICITY_MINUTE, "NSE", "SBIN", 5, (int)Unix(11, 0), (int)Unix(11, 23), "range");
			var args = _calls.Wait("OnHistoryOHLCResult");
			var bars = (HistoryOHLC[])args[2];
			Assert.Equal("range", args[4]);
			Assert.Equal(Unix(11, 0), ((miveLia.Request.HistoryRequest)args[1]).From);
			// The From of the echoed request must equal the value sent, and the first two bars sit
			// 300 seconds apart.
			Assert.Equal(new[] { Unix(11, 9, 15), Unix(11, 9, 20), Unix(11, 11, 30) }, bars.Select(bar => bar.LastTradeTime));
			Assert.Equal(150, bars[0].TradedQty);
			// Without a range, this call must return exactly two hourly bars.
			_wrapper.GetHistory(_wrapper.PERIODICITY_HOUR, "NSE", "SBIN", 1, 2, "max");
			bars = (HistoryOHLC[])_calls.Wait("OnHistoryOHLCResult", 2)[2];
			Assert.Equal(new[] { 806.0, 810, 806, 810 }, new[] { bars[0].Open, bars[0].High, bars[0].Low, bars[0].Close });
			Assert.Equal(2, bars.Length);
		}

		[Fact]
		public void ExchangesAreListed()
		{
			_wrapper.GetExchanges();
			Assert.Equal(new[] { "NFO", "NSE" }, Items<string>(_calls.Wait("OnExchangesResult")));
		}

		[Fact]
		public void InstrumentTypesAreListed()
		{
			_wrapper.GetInstrumentTypes("NFO");
			Assert.Equal(new[] { "FUTIDX", "OPTIDX" }, Items<string>(_calls.Wait("OnInstrumentsTypesResult")));
		}

		[Fact]
		public void ProductsAreListed()
		{
			_wrapper.GetProducts("NSE");
			Assert.Equal(new[] { "SBIN" }, Items<string>(_calls.Wait("OnProductsResult")));
		}

		[Fact]
		public void ExpiryDatesAreListed()
		{
			_wrapper.GetExpiryDates("NFO", "OPTIDX", "NIFTY");
			Assert.Equal(new[] { "29JAN2099", "30OCT2025" }, Items<string>(_calls.Wait("OnExpiryDatesResult")));
		}

		[Fact]
		public void StrikePricesAreListed()
		{
			_wrapper.GetStrikePrices("NFO", "OPTIDX", "NIFTY", "29JAN2099", "PE");
			Assert.Equal(new[] { "24000", "24500" }, Items<string>(_calls.Wait("OnStrikePricesResult")));
		}

		[Fact]
		public void InstrumentsLeaveOutExpiredOnesAndSearchAnswersApart()
		{
			_wrapper.GetInstruments("NFO");
			var instruments = Items<Instrument>(_calls.Wait("OnInstrumentsResult"));
			Assert.Equal(5, instruments.Length);
			Assert.DoesNotContain(instruments, instrument => instrument.Expiry == "30OCT2025");
			// Reflection reaches the wrapper's private _client so that GetInstruments can be
			// called with a search term.
			var client = (Client)typeof(ClientWrapper).GetField("_client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_wrapper);
			// The lower-case term still matches upper-case identifiers, and the search also
			// returns the expired 30OCT2025 option that the plain listing leaves out.
			client.GetInstruments("NFO", null, null, null, null, null, false, "ce_24000");
			var args = _calls.Wait("OnInstrumentsOnSearchResult");
			// Search results echo the exchange and the term at indexes 1 and 2, and carry the
			// matches at index 3.
			Assert.Equal(new object[] { "NFO", "ce_24000" }, args.Skip(1).Take(2));
			Assert.Equal(new[] { "OPTIDX_NIFTY_29JAN2099_CE_24000", "OPTIDX_NIFTY_30OCT2025_CE_24000" }, ((Instrument[])args[3]).Select(instrument => instrument.Identifier));
			Assert.Equal("24000", ((Instrument[])args[3])[0].StrikePrice);
		}

		[Fact]
		public void LastQuoteComesFromTheLastTradingDay()
		{
			_wrapper.GetLastQuote("NSE", "SBIN");
			var quote = (Quote)_calls.Wait("OnLastQuoteResult")[1];
			// PriceChange is the last price minus the previous close: 812 − 805 = 7.
			Assert.Equal(new[] { 812.0, 806, 812, 806, 805, 7 }, new[] { quote.LastTradePrice, quote.Open, quote.High, quote.Low, quote.Close, quote.PriceChange });
			Assert.Equal(300, quote.TotalQtyTraded);
			Assert.Equal(242600, quote.Value);
			Assert.Equal(Unix(11, 11, 30), quote.LastTradeTime);
		}

		[Fact]
		public void LastQuoteArraySkipsANullListAndAnswersEachIdentifier()
		{
			// A null list draws no answer, so the one result comes from the second call, with its
			// quotes in the order the identifiers were listed.
			_wrapper.GetLastQuoteArray("NFO", null);
			_wrapper.GetLastQuoteArray("NFO", "FUTIDX_NIFTY_29JAN2099_XX_0," + Call);
			var quotes = Items<Quote>(_calls.Wait("OnLastQuoteArrayResult"));
			Assert.Equal(new[] { 24680.0, 760 }, quotes.Select(quote => quote.LastTradePrice));
			Assert.Equal(300, quotes[0].OpenInterestChange);
			Assert.Equal(1, _calls.Count("OnLastQuoteArrayResult"));
		}

		[Fact]
		public void OptionChainSkipsAnEmptyExchangeAndAnswersTheChain()
		{
			// The empty exchange draws no answer, which the final count of one confirms.
			_wrapper.GetLastQuoteOptionChain("", "NIFTY");
			_wrapper.GetLastQuoteOptionChain("NFO", "NIFTY", "29JAN2099", "CE");
			var args = _calls.Wait("OnLastQuoteOptionChainResult");
			// Index 0 is the request name, exchange, product, expiry and option type joined by
			// dashes, ending with a dash.
			Assert.Equal("GETLASTQUOTEOPTIONCHAIN-NFO-NIFTY-29JAN2099-CE-", args[0]);
			Assert.Equal(new[] { 760.0, 420 }, Items<Quote>(args).Select(quote => quote.LastTradePrice));
			Assert.Equal(1, _calls.Count("OnLastQuoteOptionChainResult"));
		}

		[Fact]
		public void SnapshotGivesTheLastBarOfEachIdentifier()
		{
			_wrapper.GetSnapshot("NSE", "SBIN", _wrapper.PERIODICITY_MINUTE, 1);
			var item = Items<SnapshotItem>(_calls.Wait("OnSnapshotResult")).Single();
			Assert.Equal(Unix(11, 11, 30), item.LastTradeTime);
			Assert.Equal(812, item.Close);
		}

		[Fact]
		public void ExchangeSnapshotsGroupTheExchangeBarsByTime()
		{
			_wrapper.GetExchangeSnapshots("NSE", "HOUR", 1);
			var snapshots = Items<ExchangeSnapshot>(_calls.Wait("OnExchangeSnapshotResult"));
			// Returns one snapshot per hour that has bars on the exchange, over both days, in time
			// order.
			Assert.Equal(new[] { Unix(10, 9), Unix(10, 10), Unix(11, 9), Unix(11, 11) }, snapshots.Select(snapshot => snapshot.LastTradeTime));
			var first = snapshots[0].SnapshotItems.Single();
			Assert.Equal(new[] { 800.0, 802 }, new[] { first.Open, first.Close });
		}

		[Fact]
		public void ExchangeMessagesComeAsListAndNewestAfterAuthentication()
		{
			// This push already arrived inside Open, which waits for it after authentication.
			var single = (ExchangeMessage)_calls.Wait("OnLastExchangeMessageResult")[1];
			Assert.Equal("Board meeting, results", single.Message);
			_wrapper.GetLastExchangesMessage("NFO");
			Assert.Equal(new[] { "Lot size revised", "Expiry day moved" }, Items<ExchangeMessage>(_calls.Wait("OnLastExchangeMessagesResult")).Select(message => message.Message));
		}

		[Fact]
		public void MarketMessagesComeAsListAndNewestAfterAuthentication()
		{
			// Open does not wait for the market message push, so the test waits for it here.
			var single = (MarketMessage)_calls.Wait("OnLastMarketMessageResult")[1];
			Assert.Equal("Closed", single.MarketType);
			_wrapper.GetLastMarketMessage("NSE");
			Assert.Equal(new[] { "Closed", "Normal" }, Items<MarketMessage>(_calls.Wait("OnLastMarketMessagesResult")).Select(message => message.MarketType));
		}

		[Fact]
		public void LimitationNamesTheInstrumentsAskedFor()
		{
			// Asking for a quote first makes SBIN count as used in this session.
			_wrapper.GetLastQuote("NSE", "SBIN");
			_calls.Wait("OnLastQuoteResult");
			_wrapper.GetLimitation(false);
			var args = _calls.Wait("OnLimitationResult");
			// Index 1 holds the limitation info, index 2 the exchange permissions and index 4 the
			// function permissions.
			var exchanges = (ExchangePermissions[])args[2];
			Assert.Equal(new[] { "SBIN" }, exchanges.Single(exchange => exchange.ExchangeName == "NSE").UsedInstrumentsInThisSession);
			Assert.Empty(exchanges.Single(exchange => exchange.ExchangeName == "NFO").UsedInstrumentsInThisSession);
			Assert.Contains((FunctionPermissions[])args[4], function => function.FunctionName == "History" && function.IsEnabled);
			Assert.True(((LimitationInfo)args[1]).HistoryLimitation.Minute_30Enabled);
		}

		[Fact]
		public void ServerInfoGivesTheServerId()
		{
			_wrapper.GetServerInfo();
			Assert.Equal("stand-in", ((ServerInfo)_calls.Wait("OnServerInfoResult")[1]).ServerID);
		}

		[Fact]
		public void OptionGreeksOfOneToken()
		{
			_wrapper.GetLastQuoteOptionGreeks("NFO", Call);
			var greeks = (Greeks)_calls.Wait("OnLastQuoteOptionGreeksResult")[1];
			Assert.Equal(new[] { 0.6, 14.2, -8.5 }, new[] { greeks.Delta, greeks.IV, greeks.Theta });
			Assert.Equal(Unix(11, 15, 29), greeks.Timestamp);
		}

		[Fact]
		public void OptionGreeksOfSeveralTokens()
		{
			_wrapper.GetLastQuoteArrayOptionGreeks("NFO", Call + ",OPTIDX_NIFTY_29JAN2099_PE_24500");
			Assert.Equal(new[] { 0.6, -0.6 }, Items<Greeks>(_calls.Wait("OnLastQuoteArrayOptionGreeksResult")).Select(greeks => greeks.Delta));
		}

		[Fact]
		public void OptionGreeksChainJoinsQuotesAndGreeks()
		{
			_wrapper.GetLastQuoteOptionGreeksChain("NFO", "NIFTY");
			var chain = Items<GreeksWithQuote>(_calls.Wait("OnLastQuoteOptionGreeksChain"));
			var call = chain.Single(item => item.InstrumentIdentifier == Call);
			Assert.Equal(760, call.LastTradePrice);
			Assert.Equal(0.6, call.Delta);
			Assert.Equal(5, chain.Length);
		}

		[Fact]
		public void RegisterApplicationIsRefused()
		{
			_wrapper.RegisterApplication("user", "user@example.org", "1", "app", "broker", "name");
			Assert.Contains("Refused", (string)_calls.Wait("OnRegisterApplicationResult")[1]);
		}

		[Fact]
		public void DeactivateApplicationIsRefused()
		{
			_wrapper.DeactivateApplication("user@example.org", "name");
			Assert.Contains("Refused", (string)_calls.Wait("OnDeactivateApplicationResult")[1]);
		}

		[Fact]
		public void ApplicationAccessIsRefusedEvenBeforeAuthentication()
		{
			var calls = Open(_port, null, out var wrapper);
			calls.Wait("OnConnectComple");
			wrapper.GetApplicationAccess("app", "broker", "name");
			var access = (ApplicationAccessMessage)calls.Wait("OnApplicationAccessResult")[1];
			Assert.False(access.Enabled || access.Activated || access.Premium);
			Assert.Contains("Refused", access.ErrorMessage);
		}

		[Fact]
		public void ApplicationAndHardwareIdsDifferAndStay()
		{
			// Each id is equal across wrapper instances, so neither comes from per-instance state,
			// and the two ids differ from each other.
			Assert.Equal(_wrapper.GetApplicaitonID(), new ClientWrapper().GetApplicaitonID());
			Assert.Equal(_wrapper.GetHardwareID(), new ClientWrapper().GetHardwareID());
			Assert.NotEqual(_wrapper.GetApplicaitonID(), _wrapper.GetHardwareID());
		}

		[Fact]
		public void RequestsAreRefusedBeforeAuthenticationAndForUnknownInstruments()
		{
			// Open with a null key returns before the connect completes, so the test waits for it
			// before sending.
			var calls = Open(_port, null, out var wrapper);
			calls.Wait("OnConnectComple");
			wrapper.GetExchanges();
			Assert.Contains("Not authenticated", ((OperationResult)calls.Wait("OnRequestErrorResult")[0]).Message);
			// The shared client is authenticated, so this error concerns the unknown symbol, and
			// its message must name it.
			_wrapper.SubscribeRealtime("NSE", "NOPE");
			var error = (OperationResult)_calls.Wait("OnRequestErrorResult")[0];
			Assert.False(error.Success);
			Assert.Contains("NOPE", error.Message);
			_wrapper.SubscribeRealtime("NSE", "SBIN");
			// This is the first accept on the shared client, showing that the earlier error left
			// the session usable.
			Assert.True(((OperationResult)_calls.Wait("OnRequestAcceptResult")[0]).Success);
		}
	}
}
