/*
 * Keeps one TCP connection to a market-data server on a background thread. That thread connects,
 * reads packets made of a command byte, a four-byte length and a body, builds the DS_ result
 * chosen by the command byte, and raises the matching event. Every event but BeginConnect
 * therefore runs on that thread, and a slow handler holds up reading. The public request methods
 * build DS_ request objects and write their bytes under the lock that connection setup and
 * teardown also take, dropping them while no connection is open. After a connection that succeeded
 * is lost, the thread retries every two seconds until Disconnect, resending the last
 * authentication key on each new connection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using nimbleStream.DataStream;

namespace nimbleStreamClient
{
	/// <summary>
	/// Handler of history results, with the UserState echoed by the server
	/// </summary>
	public delegate void HistoryResultHandler<T>(object sender, T value, string userState);

	/// <summary>
	/// TCP client of the market-data server: sends request packets and raises an event for each packet received
	/// </summary>
	public class Client
	{
		/// <summary>
		/// Only decides whether Log writes to Trace; nothing else depends on it.
		/// </summary>
		readonly bool _logEnabled;
		/// <summary>
		/// Guards _tcp, _stream and _key and serializes writes, so packets sent from several
		/// threads never interleave on the stream. Monitor locks are reentrant, which lets
		/// Authenticate and Run call Send while already holding it.
		/// </summary>
		readonly object _locker = new object();
		/// <summary>
		/// The live connection, or null while none is open; Send treats a null _stream as not
		/// connected.
		/// </summary>
		TcpClient _tcp;
		NetworkStream _stream;
		string _host;
		int _port;
		/// <summary>
		/// The last key passed to Authenticate, sent again by Run on every new connection.
		/// </summary>
		string _key;
		/// <summary>
		/// Read by the connection thread outside the lock; volatile so that thread sees
		/// Disconnect's write without taking the lock.
		/// </summary>
		volatile bool _disconnected;

		/// <summary>
		/// Raised through Raise, which also logs the name: BeginConnect on the thread calling
		/// ConnectAsync, the others on the connection thread.
		/// </summary>
		public event EventHandler BeginConnect;
		public event EventHandler ConnectComple;
		public event EventHandler ConnectFailed;
		public event EventHandler Reconnecting;
		/// <summary>
		/// Raised on the connection thread once per received packet of the matching command; an
		/// exception from a handler is logged and reading goes on.
		/// </summary>
		public event EventHandler<DS_AuthenticateResult> AuthenticateResult;
		public event EventHandler<DS_RequestError> RequestErrorResult;
		public event EventHandler<DS_RequestAcceptResult> RequestAcceptResult;
		public event EventHandler<DS_ExchangesResult> ExchangesResult;
		public event EventHandler<DS_InstrumentTypesResult> InstrumentTypesResult;
		public event EventHandler<DS_ProductsResult> ProductsResult;
		public event EventHandler<DS_ExpiryDatesResult> ExpiryDatesResult;
		public event EventHandler<DS_StrikePricesResult> StrikePricesResult;
		/// <summary>
		/// The third handler argument is the UserState of the result's Request, or null when the
		/// result carries no Request.
		/// </summary>
		public event HistoryResultHandler<DS_HistoryOHLCResult> HistoryOHLCResult;
		public event HistoryResultHandler<DS_HistoryTickResult> HistoryTickResult;
		public event EventHandler<DS_InstrumentsResult> InstrumentsResult;
		public event EventHandler<DS_InstrumentsOnSearchResult> InstrumentsOnSearchResult;
		public event EventHandler<DS_LastExchangeMessagesResultItem> LastExchangeMessagesItemResult;
		public event EventHandler<DS_LastMarketMessagesResultItem> LastMarketMessagesItemResult;
		public event EventHandler<DS_LastExchangeMessagesResult> LastExchangeMessagesResult;
		public event EventHandler<DS_LastMarketMessagesResult> LastMarketMessagesResult;
		public event EventHandler<DS_LastQuoteResult> LastQuoteResult;
		public event EventHandler<DS_LastQuoteArrayResult> LastQuoteArrayResult;
		public event EventHandler<DS_LastQuoteOptionChainResult> LastQuoteOptionChainResult;
		public event EventHandler<DS_SnapshotResult> SnapshotResult;
		public event EventHandler<DS_RealtimeResult> RealtimeResult;
		public event EventHandler<DS_RealtimeGreeksResult> RealtimeGreeksResult;
		public event EventHandler<DS_RealtimeSnapshotResult> RealtimeSnapshotResult;
		public event EventHandler<DS_ExchangeSnapshotResult> ExchangeSnapshotResult;
		public event EventHandler<DS_LimitationResult> LimitationResult;
		public event EventHandler<DS_ServerInfoResult> ServerInfoResult;
		public event EventHandler<DS_LastQuoteOptionGreeksResult> LastQuoteOptionGreeksResult;
		public event EventHandler<DS_LastQuoteArrayOptionGreeksResult> LastQuoteArrayOptionGreeksResult;
		public event EventHandler<DS_LastQuoteOptionGreeksChainResult> LastQuoteOptionGreeksChainResult;
		public event EventHandler<DS_RegisterApplicationResult> RegisterApplicationResult;
		public event EventHandler<DS_DeactivateApplicationResult> DeactivateApplicationResult;
		public event EventHandler<DS_ApplicationAccessResult> ApplicationAccessResult;

		public Client(bool logEnabled)
		{
			_logEnabled = logEnabled;
		}

		/// <summary>
		/// Starts a new background thread on every call, so it does not keep the process alive;
		/// results arrive only through the events.
		/// </summary>
		public void ConnectAsync(string host, int port)
		{
			_host = host;
			_port = port;
			_disconnected = false;
			Raise(BeginConnect, "BeginConnect");
			new Thread(Run) { IsBackground = true }.Start();
		}

		public void Disconnect()
		{
			// Set before taking the lock, so that when closing the socket ends Run's blocking
			// read, Run sees the flag and returns instead of reconnecting.
			_disconnected = true;
			lock (_locker)
			{
				if (_tcp != null)
					_tcp.Close();
				_tcp = null;
				_stream = null;
			}
			Log("Disconnect");
		}

		/// <summary>
		/// Only the first connection attempt is final: if it fails, ConnectFailed is raised and the
		/// thread ends. After one success, failures are logged and retried every 2000 ms until
		/// Disconnect.
		/// </summary>
		void Run()
		{
			bool reconnecting = false;
			while (!_disconnected)
			{
				var tcp = new TcpClient();
				try
				{
					tcp.Connect(_host, _port);
				}
				catch (Exception exception)
				{
					tcp.Close();
					Log("Connect to " + _host + ":" + _port + " failed: " + exception.Message);
					if (!reconnecting)
					{
						Raise(ConnectFailed, "ConnectFailed");
						return;
					}
					// A Disconnect during this sleep is seen at the next check of the loop
					// condition.
					Thread.Sleep(2000);
					continue;
				}

				lock (_locker)
				{
					// Disconnect may have run during the blocking Connect; rechecking under the
					// lock keeps a socket opened afterwards from being stored and read.
					if (_disconnected)
					{
						tcp.Close();
						return;
					}
					_tcp = tcp;
					_stream = tcp.GetStream();
					// Re-authenticates each new connection with the key Authenticate stored,
					// before ConnectComple is raised.
					if (_key != null)
						Send(new DS_AuthenticateRequest { Key = _key });
				}
				Raise(ConnectComple, "ConnectComple");

				// Blocks until the server closes the connection, a read fails, or Disconnect
				// closes the socket.
				Read(tcp.GetStream());

				lock (_locker)
					if (_tcp == tcp)
					{
						_tcp = null;
						_stream = null;
					}
				tcp.Close();
				if (_disconnected)
					return;
				Raise(Reconnecting, "Reconnecting");
				reconnecting = true;
				Thread.Sleep(2000);
			}
		}

		/// <summary>
		/// Reads one header, then allocates 5 plus the declared length and fills the rest, so
		/// Dispatch gets the whole packet including its header; a length of 10 gives a 15-byte
		/// packet. A clean close ends the loop quietly, while I/O errors end it with a log line.
		/// </summary>
		void Read(NetworkStream stream)
		{
			try
			{
				var header = new byte[5];
				while (ReadFull(stream, header, 0))
				{
					// The length comes from bytes 1 to 4 of the header in the machine's byte
					// order. A negative length throws in the allocation or the copy, which the
					// outer catch logs as a broken connection.
					var packet = new byte[5 + BitConverter.ToInt32(header, 1)];
					Buffer.BlockCopy(header, 0, packet, 0, 5);
					if (!ReadFull(stream, packet, 5))
						break;
					Log("Received " + (CMD)packet[0]);
					try
					{
						Dispatch(packet);
					}
					catch (Exception exception)
					{
						Log("Handler of " + (CMD)packet[0] + " failed: " + exception);
					}
				}
			}
			catch (Exception exception)
			{
				Log("Connection broken: " + exception.Message);
			}
		}

		/// <summary>
		/// NetworkStream.Read may return fewer bytes than asked, so this loops from offset until
		/// the buffer is full. For example, reads of 4 and then 6 bytes fill positions 5 to 14 of a
		/// 15-byte packet. A return of zero means the peer closed, and gives false.
		/// </summary>
		static bool ReadFull(NetworkStream stream, byte[] buffer, int offset)
		{
			while (offset < buffer.Length)
			{
				int count = stream.Read(buffer, offset, buffer.Length - offset);
				if (count <= 0)
					return false;
				offset += count;
			}
			return true;
		}

		void Dispatch(byte[] packet)
		{
			// Each DS_ constructor parses the whole packet; a command byte with no case is dropped
			// without an event.
			switch ((CMD)packet[0])
			{
				case CMD.AuthenticateResult: Raise(AuthenticateResult, new DS_AuthenticateResult(packet)); break;
				case CMD.RequestError: Raise(RequestErrorResult, new DS_RequestError(packet)); break;
				case CMD.RequestAcceptResult: Raise(RequestAcceptResult, new DS_RequestAcceptResult(packet)); break;
				case CMD.ExchangesResult: Raise(ExchangesResult, new DS_ExchangesResult(packet)); break;
				case CMD.InstrumentTypesResult: Raise(InstrumentTypesResult, new DS_InstrumentTypesResult(packet)); break;
				case CMD.ProductsResult: Raise(ProductsResult, new DS_ProductsResult(packet)); break;
				case CMD.ExpiryDatesResult: Raise(ExpiryDatesResult, new DS_ExpiryDatesResult(packet)); break;
				case CMD.StrikePricesResult: Raise(StrikePricesResult, new DS_StrikePricesResult(packet)); break;
				case CMD.InstrumentsResult: Raise(InstrumentsResult, new DS_InstrumentsResult(packet)); break;
				case CMD.InstrumentsOnSearchResult: Raise(InstrumentsOnSearchResult, new DS_InstrumentsOnSearchResult(packet)); break;
				case CMD.LastExchangeMessagesResultItem: Raise(LastExchangeMessagesItemResult, new DS_LastExchangeMessagesResultItem(packet)); break;
				case CMD.LastMarketMessagesResultItem: Raise(LastMarketMessagesItemResult, new DS_LastMarketMessagesResultItem(packet)); break;
				case CMD.LastExchangeMessagesResult: Raise(LastExchangeMessagesResult, new DS_LastExchangeMessagesResult(packet)); break;
				case CMD.LastMarketMessagesResult: Raise(LastMarketMessagesResult, new DS_LastMarketMessagesResult(packet)); break;
				case CMD.LastQuoteResult: Raise(LastQuoteResult, new DS_LastQuoteResult(packet)); break;
				case CMD.LastQuoteArrayResult: Raise(LastQuoteArrayResult, new DS_LastQuoteArrayResult(packet)); break;
				case CMD.LastQuoteOptionChainResult: Raise(LastQuoteOptionChainResult, new DS_LastQuoteOptionChainResult(packet)); break;
				case CMD.SnapshotResult: Raise(SnapshotResult, new DS_SnapshotResult(packet)); break;
				case CMD.RealtimeResult: Raise(RealtimeResult, new DS_RealtimeResult(packet)); break;
				case CMD.RealtimeGreeksResult: Raise(RealtimeGreeksResult, new DS_RealtimeGreeksResult(packet)); break;
				case CMD.RealtimeSnapshotResult: Raise(RealtimeSnapshotResult, new DS_RealtimeSnapshotResult(packet)); break;
				case CMD.ExchangeSnapshotResult: Raise(ExchangeSnapshotResult, new DS_ExchangeSnapshotResult(packet)); break;
				case CMD.LimitationResult: Raise(LimitationResult, new DS_LimitationResult(packet)); break;
				case CMD.ServerInfoResult: Raise(ServerInfoResult, new DS_ServerInfoResult(packet)); break;
				case CMD.LastQuoteOptionGreeksResult: Raise(LastQuoteOptionGreeksResult, new DS_LastQuoteOptionGreeksResult(packet)); break;
				case CMD.LastQuoteArrayOptionGreeksResult: Raise(LastQuoteArrayOptionGreeksResult, new DS_LastQuoteArrayOptionGreeksResult(packet)); break;
				case CMD.LastQuoteOptionGreeksChainResult: Raise(LastQuoteOptionGreeksChainResult, new DS_LastQuoteOptionGreeksChainResult(packet)); break;
				case CMD.RegisterApplicationResult: Raise(RegisterApplicationResult, new DS_RegisterApplicationResult(packet)); break;
				case CMD.DeactivateApplicationResult: Raise(DeactivateApplicationResult, new DS_DeactivateApplicationResult(packet)); break;
				case CMD.ApplicationAccessResult: Raise(ApplicationAccessResult, new DS_ApplicationAccessResult(packet)); break;
				// The history results use their own handler type so that the request's UserState
				// can be passed along.
				case CMD.HistoryTickResult:
					var tick = new DS_HistoryTickResult(packet);
					if (HistoryTickResult != null)
						HistoryTickResult(this, tick, tick.Request == null ? null : tick.Request.UserState);
					break;
				case CMD.HistoryOHLCResult:
					var ohlc = new DS_HistoryOHLCResult(packet);
					if (HistoryOHLCResult != null)
						HistoryOHLCResult(this, ohlc, ohlc.Request == null ? null : ohlc.Request.UserState);
					break;
			}
		}

		/// <summary>
		/// The event's delegate is read once when passed in, so the null check and the call use the
		/// same value.
		/// </summary>
		void Raise<T>(EventHandler<T> handler, T value)
		{
			if (handler != null)
				handler(this, value);
		}

		/// <summary>
		/// Logs the name even when nobody is subscribed.
		/// </summary>
		void Raise(EventHandler handler, string name)
		{
			Log(name);
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		void Log(string text)
		{
			if (_logEnabled)
				Trace.WriteLine("nimbleStreamClient: " + text);
		}

		/// <summary>
		/// Holds the lock for the whole write so Disconnect cannot clear _stream mid-write. When
		/// not connected, the query is dropped rather than queued, and write failures are only
		/// logged, so callers never learn of either.
		/// </summary>
		void Send(IQuery query)
		{
			lock (_locker)
			{
				if (_stream == null)
				{
					Log("Not connected, dropped " + (CMD)query.MsgID);
					return;
				}
				try
				{
					var bytes = query.GetBytes();
					_stream.Write(bytes, 0, bytes.Length);
					Log("Sent " + (CMD)query.MsgID);
				}
				catch (Exception exception)
				{
					Log("Send of " + (CMD)query.MsgID + " failed: " + exception.Message);
				}
			}
		}

		static List<DS_StringType> ToStrings(List<string> values)
		{
			// A null list stays null; otherwise each string is wrapped in its own DS_StringType,
			// in order.
			return values == null ? null : values.Select(x => new DS_StringType { Value = x }).ToList();
		}

		public void Authenticate(string key)
		{
			// The key is stored even when the send is dropped for lack of a connection, so Run
			// sends it once a connection opens.
			lock (_locker)
			{
				_key = key;
				Send(new DS_AuthenticateRequest { Key = key });
			}
		}

		public void RegisterApplication(string userName, string userEmail, string phoneNumber, string appID, string brokerName, string appName)
		{
			Send(new DS_RegisterApplicationRequest { UserName = userName, UserEmail = userEmail, PhoneNumber = phoneNumber, AppID = appID, BrokerName = brokerName, AppName = appName });
		}

		public void DeactivateApplication(string userEmail, string appName)
		{
			Send(new DS_DeactivateApplicationRequest { UserEmail = userEmail, AppName = appName });
		}

		public void GetApplicationAccess(string appID, string brokerName, string appName)
		{
			Send(new DS_ApplicationAccessRequest { AppID = appID, BrokerName = brokerName, AppName = appName });
		}

		/// <summary>
		/// Passing unsubscribe as true sends the same request with the flag set.
		/// </summary>
		public void SubscribeRealtime(string exchange, string instrumentIdentifier, bool unsubscribe)
		{
			Send(new DS_RealtimeRequest { Exchange = exchange, InstrumentIdentifier = instrumentIdentifier, Unsubscribe = unsubscribe });
		}

		public void SubscribeSnapshot(string exchange, string instrumentIdentifier, PeriodicityType periodicity, int period, bool unsubscribe)
		{
			Send(new DS_RealtimeSnapshotRequest { Exchange = exchange, InstrumentIdentifier = instrumentIdentifier, Periodicity = periodicity, Period = period, Unsubscribe = unsubscribe });
		}

		public void SubscribeRealtimeGreeks(string exchange, string token, bool unsubscribe)
		{
			Send(new DS_RealtimeGreeksRequest { Exchange = exchange, Token = token, Unsubscribe = unsubscribe });
		}

		/// <summary>
		/// requestId is sent as the request's UserState; the history handlers receive the UserState
		/// of the result's Request.
		/// </summary>
		public void GetHistory(string exchange, string instrumentIdentifier, HistoryType periodicity, int period, int max, DateTime? from, DateTime? to, string requestId, bool isShortIdentifier)
		{
			Send(new DS_HistoryRequest { Exchange = exchange, InstrumentIdentifier = instrumentIdentifier, Periodicity = periodicity, Period = period, Max = max, From = from, To = to, UserState = requestId, IsShortIdentifier = isShortIdentifier });
		}

		public void GetExchanges()
		{
			Send(new DS_ExchangesRequest());
		}

		public void GetInstrumentTypes(string exchange, string search)
		{
			Send(new DS_InstrumentTypesRequest { Exchange = exchange, Search = search });
		}

		public void GetProducts(string exchange, string instrumentType, string search)
		{
			Send(new DS_ProductsRequest { Exchange = exchange, InstrumentType = instrumentType, Search = search });
		}

		public void GetExpiryDates(string exchange, string instrumentType, string product, string search)
		{
			Send(new DS_ExpiryDatesRequest { Exchange = exchange, InstrumentType = instrumentType, Product = product, Search = search });
		}

		public void GetStrikePrices(string exchange, string instrumentType, string product, string expiry, string optionType)
		{
			Send(new DS_StrikePricesRequest { Exchange = exchange, InstrumentType = instrumentType, Product = product, Expiry = expiry, OptionType = optionType });
		}

		public void GetInstruments(string exchange, string instrumentType, string product, string expiry, string optionType, string strikePrice, bool onlyActive, string search)
		{
			Send(new DS_InstrumentsRequest { Exchange = exchange, InstrumentType = instrumentType, Product = product, Expiry = expiry, OptionType = optionType, StrikePrice = strikePrice, OnlyActive = onlyActive, Search = search });
		}

		public void GetLastExchangesMessage(string exchange, string search)
		{
			Send(new DS_LastExchangeMessagesRequest { Exchange = exchange, Search = search });
		}

		public void GetLastMarketMessage(string exchange, string search)
		{
			Send(new DS_LastMarketMessagesRequest { Exchange = exchange, Search = search });
		}

		public void GetLastQuote(string exchange, string instrumentIdentifier, bool isShortIdentifier)
		{
			Send(new DS_LastQuoteRequest { Exchange = exchange, InstrumentIdentifier = instrumentIdentifier, IsShortIdentifier = isShortIdentifier });
		}

		public void GetLastQuoteArray(string exchange, List<string> instrumentIdentifiers, bool isShortIdentifiers)
		{
			// Lists go through ToStrings, so a null list is sent as null rather than empty.
			Send(new DS_LastQuoteArrayRequest { Exchange = exchange, InstrumentIdentifiers = ToStrings(instrumentIdentifiers), IsShortIdentifiers = isShortIdentifiers });
		}

		public void GetLastQuoteOptionChain(string exchange, string product, string expiry, string optionType, string strikePrice)
		{
			Send(new DS_LastQuoteOptionChainRequest { Exchange = exchange, Product = product, Expiry = expiry, OptionType = optionType, StrikePrice = strikePrice });
		}

		public void GetSnapshot(string exchange, List<string> instrumentIdentifiers, PeriodicityType periodicity, int period, bool isShortIdentifiers)
		{
			Send(new DS_SnapshotRequest { Exchange = exchange, InstrumentIdentifiers = ToStrings(instrumentIdentifiers), Periodicity = periodicity, Period = period, IsShortIdentifiers = isShortIdentifiers });
		}

		public void GetExchangeSnapshots(string exchange, string periodicity, int? period, string instrumentType, DateTime? from, DateTime? to, string search)
		{
			Send(new DS_ExchangeSnapshotRequest { Exchange = exchange, Periodicity = periodicity, Period = period, InstrumentType = instrumentType, From = from, To = to, Search = search });
		}

		public void GetLimitation(bool xml)
		{
			Send(new DS_LimitationRequest { Xml = xml });
		}

		public void GetServerInfo()
		{
			Send(new DS_ServerInfoRequest());
		}

		public void GetLastQuoteOptionGreeks(string exchange, string token)
		{
			Send(new DS_LastQuoteOptionGreeksRequest { Exchange = exchange, Token = token });
		}

		public void GetLastQuoteArrayOptionGreeks(string exchange, List<string> tokens)
		{
			Send(new DS_LastQuoteArrayOptionGreeksRequest { Exchange = exchange, Tokens = ToStrings(tokens) });
		}

		public void GetLastQuoteOptionGreeksChain(string exchange, string product, string expiry, string optionType, string strikePrice)
		{
			Send(new DS_LastQuoteOptionGreeksChainRequest { Exchange = exchange, Product = product, Expiry = expiry, OptionType = optionType, StrikePrice = strikePrice });
		}
	}
}
