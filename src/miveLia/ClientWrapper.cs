using nimbleStream.DataStream;
using nimbleStreamClient;
using miveLia.Helpers;
using miveLia.Request;
using miveLia.Result;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;





namespace miveLia
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ClientWrapper : IClientWrapper
    {

        #region DataMembers

        private Client _client;

        private ICallbackService _callbackObject;

        #endregion

        #region API COM Methods

        /// <summary>
        /// Fire-and-forget: the outcome arrives through OnRegisterApplicationResult once
        /// ConnectInit has attached the handler. This needs Connect to have created the client.
        /// </summary>
        public void RegisterApplication(string userName, string userEmail, string phoneNumber, string appID, string brokerName, string appName)
        {
            this._client.RegisterApplication(userName, userEmail, phoneNumber, appID, brokerName, appName);
        }

        /// <summary>
        /// The result arrives through OnDeactivateApplicationResult.
        /// </summary>
        public void DeactivateApplication(string userEmail, string appName)
        {
            this._client.DeactivateApplication(userEmail, appName);
        }

        /// <summary>
        /// The licence details, including the endpoint, key and expiry, arrive through
        /// OnApplicationAccessResult.
        /// </summary>
        public void GetApplicationAccess(string appID, string brokerName, string appName)
        {
            this._client.GetApplicationAccess(appID, brokerName, appName);
        }
        /// <summary>
        /// Returns the back-compatible ID from SysInfo.
        /// </summary>
        public string GetApplicaitonID()
        {
            return SysInfo.GetBackCompatibleAppID();
        }

        /// <summary>
        /// Returns SysInfo.GetApplicaitonID, so the two getters above draw from different SysInfo
        /// members.
        /// </summary>
        public string GetHardwareID()
        {
            return SysInfo.GetApplicaitonID();
        }

        /// <summary>
        /// Attaches the licence result handlers. Connect calls it once per new Client.
        /// </summary>
        private void ConnectInit()
        {
            this._client.RegisterApplicationResult += this.RegisterApplicationResult;
            this._client.DeactivateApplicationResult += this.DeactivateApplicationResult;
            this._client.ApplicationAccessResult += this.ApplicationAccessResult;
        }

        private void RegisterApplicationResult(object sender, DS_RegisterApplicationResult value)
        {
            this._callbackObject.OnRegisterApplicationResult(value.RefState, value.Message);
        }

        private void DeactivateApplicationResult(object sender, DS_DeactivateApplicationResult value)
        {
            this._callbackObject.OnDeactivateApplicationResult(value.RefState, value.Message);
        }

        private void ApplicationAccessResult(object sender, DS_ApplicationAccessResult value)
        {
            // The licence expiry is converted to Unix time. The other fields are copied as
            // received.
            var applicationAccessMessage = new ApplicationAccessMessage()
            {
                UserName = value.UserName,
                UserEmail = value.UserEmail,
                PhoneNumber = value.PhoneNumber,
                Premium = value.Premium,
                Activated = value.Activated,
                StreamAPIEndpoint = value.StreamAPIEndpoint,
                StreamAPIKey = value.StreamAPIKey,
                Enabled = value.Enabled,
                LicenseExpirationDate = value.LicenseExpiration.ToUnixTime(),
                ErrorMessage = value.ErrorMessage,
            };

            this._callbackObject.OnApplicationAccessResult(value.RefState, applicationAccessMessage);
        }

        #endregion

        #region API SESSION

        /// <summary>
        /// These getters give the int codes that callers pass as periodicity. Each is cast to
        /// PeriodicityType or HistoryType, which narrows it to their underlying byte.
        /// </summary>
        public int PERIODICITY_TICK
        {
            get
            {
                return 0;
            }
        }

        public int PERIODICITY_MINUTE
        {
            get
            {
                return 1;
            }
        }

        public int PERIODICITY_HOUR
        {
            get
            {
                return 2;
            }
        }

        public int PERIODICITY_DAY
        {
            get
            {
                return 3;
            }
        }

        public int PERIODICITY_WEEK
        {
            get
            {
                return 4;
            }
        }

        public int PERIODICITY_MONTH
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// These are frequency codes in string form. No method of this class reads them.
        /// </summary>
        public string FREQURENCY_CODE_ANUAL
        {
            get { return "A"; }
        }

        public string FREQURENCY_CODE_QUARTER
        {
            get { return "Q"; }
        }

        public string FREQURENCY_CODE_ANY
        {
            get { return "NONE"; }
        }


        /// <summary>
        /// These are public fields, so COM callers may change them.
        /// </summary>
        public int SNAPSHOT_TYPE_MINUTE = 1;
        public int SNAPSHOT_TYPE_HOUR = 2;

        private string _authenticationKey = "<ACCESS-KEY>";
        /// <summary>
        /// Each maps an exchange to its subscribed identifiers. _locker guards them, and they are
        /// replayed after every successful authentication.
        /// </summary>
        private Dictionary<string, List<string>> _realtimeSubscriptions = new Dictionary<string, List<string>>();
        private Dictionary<string, List<string>> _realtimeGreeksSubscriptions = new Dictionary<string, List<string>>();

        /// <summary>
        /// Each tuple holds the instrument, periodicity and period used for the subscribe call.
        /// </summary>
        private Dictionary<string, List<Tuple<string, PeriodicityType, int>>> _snapshotSubscriptions = new Dictionary<string, List<Tuple<string, PeriodicityType, int>>>();

        /// <summary>
        /// Serialises the subscribe methods and the resubscription replay.
        /// </summary>
        private Object _locker = new object();

        #endregion


        #region Constructors

        public ClientWrapper()
        {
            
        }

        #endregion

        #region API Methods

        /// <summary>
        /// Each call disconnects the previous client, then builds a new Client and wires every
        /// event before ConnectAsync, so no connection event can fire before its handler exists.
        /// Results reach callbackObject on whatever thread the client raises its events on.
        /// </summary>
        public void Connect(ICallbackService callbackObject, string host, int port, bool logEnabled)
        {
            this.Disconnect();
            this._callbackObject = callbackObject;

            this._client = new Client(logEnabled);
            this._client.BeginConnect += this.BeginConnect;
            this._client.ConnectFailed += this.ConnectFailed;
            this._client.Reconnecting += this.Reconnecting;
            this._client.ConnectComple += this.ConnectComple;
            this._client.AuthenticateResult += this.AuthenticateResult;
            this._client.RequestErrorResult += this.RequestErrorResult;
            this._client.RequestAcceptResult += this.RequestAcceptResult;
            this._client.ExchangesResult += this.ExchangesResult;
            this._client.InstrumentTypesResult += this.InstrumentTypesResult;
            this._client.ProductsResult += this.ProductsResult;
            this._client.ExpiryDatesResult += this.ExpiryDatesResult;
            this._client.StrikePricesResult += this.StrikePricesResult;
            this._client.HistoryOHLCResult += this.HistoryOHLCResult;
            this._client.HistoryTickResult += this.HistoryTickResult;
            this._client.InstrumentsResult += this.InstrumentsResult;
            this._client.InstrumentsOnSearchResult += this.InstrumentsOnSearchResult;
            this._client.LastExchangeMessagesItemResult += this.LastExchangeMessagesItemResult;
            this._client.LastMarketMessagesItemResult += this.LastMarketMessagesItemResult;
            this._client.LastExchangeMessagesResult += this.LastExchangeMessagesResult;
            this._client.LastMarketMessagesResult += this.LastMarketMessagesResult;

            this._client.LastQuoteResult += this.LastQuoteResult;
            this._client.LastQuoteArrayResult += this.LastQuoteArrayResult;
            this._client.LastQuoteOptionChainResult += this.LastQuoteOptionChainResult;

            this._client.SnapshotResult += this.SnapshotResult;
            this._client.RealtimeResult += this.RealtimeResult;
            this._client.RealtimeGreeksResult += this.RealtimeGreeksResult;
            // Realtime snapshots share the name SnapshotResult with the list-based snapshot
            // handler. Overload resolution picks the DS_RealtimeSnapshotResult overload from the
            // event's delegate type, so this event routes to OnRealtimeSnapshotResult. Disconnect
            // must detach the same overload.
            this._client.RealtimeSnapshotResult += this.SnapshotResult;

            this._client.ExchangeSnapshotResult += this.ExchangeSnapshotResult;
            this._client.LimitationResult += this.LimitationResult;
            this._client.ServerInfoResult += this.ServerInfoResult;

            this._client.LastQuoteOptionGreeksResult += this.LastQuoteOptionGreeksResult;
            this._client.LastQuoteArrayOptionGreeksResult += this.LastQuoteArrayOptionGreeksResult;
            this._client.LastQuoteOptionGreeksChainResult += this.LastQuoteOptionGreeksChainResult;

            // Must run after _client is created, because it attaches the licence handlers to the
            // new instance.
            ConnectInit();

            // Starts the connection last. Progress is reported only through the BeginConnect,
            // ConnectComple, ConnectFailed and Reconnecting callbacks.
            this._client.ConnectAsync(host, port);
        }

        /// <summary>
        /// Detaches exactly the handlers attached in Connect, then drops the client. Any handler
        /// added to Connect must also be removed here. The subscription dictionaries and the stored
        /// key are kept.
        /// </summary>
        public void Disconnect()
        {
            if (this._client != null)
            {
                this._client.BeginConnect -= this.BeginConnect;
                this._client.ConnectFailed -= this.ConnectFailed;
                this._client.Reconnecting -= this.Reconnecting;
                this._client.ConnectComple -= this.ConnectComple;
                this._client.AuthenticateResult -= this.AuthenticateResult;
                this._client.RequestErrorResult -= this.RequestErrorResult;
                this._client.RequestAcceptResult -= this.RequestAcceptResult;
                this._client.ExchangesResult -= this.ExchangesResult;
                this._client.InstrumentTypesResult -= this.InstrumentTypesResult;
                this._client.ProductsResult -= this.ProductsResult;
                this._client.ExpiryDatesResult -= this.ExpiryDatesResult;
                this._client.StrikePricesResult -= this.StrikePricesResult;
                this._client.HistoryOHLCResult -= this.HistoryOHLCResult;
                this._client.HistoryTickResult -= this.HistoryTickResult;
                this._client.InstrumentsResult -= this.InstrumentsResult;
                this._client.InstrumentsOnSearchResult -= this.InstrumentsOnSearchResult;
                this._client.LastExchangeMessagesItemResult -= this.LastExchangeMessagesItemResult;
                this._client.LastMarketMessagesItemResult -= this.LastMarketMessagesItemResult;
                this._client.LastExchangeMessagesResult -= this.LastExchangeMessagesResult;
                this._client.LastMarketMessagesResult -= this.LastMarketMessagesResult;

                this._client.LastQuoteResult -= this.LastQuoteResult;
                this._client.LastQuoteArrayResult -= this.LastQuoteArrayResult;
                this._client.LastQuoteOptionChainResult -= this.LastQuoteOptionChainResult;

                this._client.SnapshotResult -= this.SnapshotResult;
                this._client.RealtimeResult -= this.RealtimeResult;
                this._client.RealtimeGreeksResult -= this.RealtimeGreeksResult;
                this._client.RealtimeSnapshotResult -= this.SnapshotResult;

                this._client.ExchangeSnapshotResult -= this.ExchangeSnapshotResult;
                this._client.LimitationResult -= this.LimitationResult;
                this._client.ServerInfoResult -= this.ServerInfoResult;

                this._client.LastQuoteOptionGreeksResult -= this.LastQuoteOptionGreeksResult;
                this._client.LastQuoteArrayOptionGreeksResult -= this.LastQuoteArrayOptionGreeksResult;
                this._client.LastQuoteOptionGreeksChainResult -= this.LastQuoteOptionGreeksChainResult;

                this._client.Disconnect();
                // After this, calls that use _client directly (GetHistory, GetExchanges and the
                // others) fail until Connect runs again. Authenticate only stores the key.
                this._client = null;
            }
        }

        /// <summary>
        /// The key is kept even with no client. A request is sent only when a client exists.
        /// Subscriptions are replayed once the server reports authentication complete.
        /// </summary>
        public void Authenticate(string authenticationKey)
        {
            this._authenticationKey = authenticationKey;
            

            if (this._client != null)
                this._client.Authenticate(this._authenticationKey);

        }

        public void SubscribeRealtime(string exchange, string instrumentIdentifier)
        {
            lock (_locker)
            {
                if (!this._realtimeSubscriptions.ContainsKey(exchange))
                {
                    this._realtimeSubscriptions.Add(exchange, new List<string>());
                }

                // A repeated subscribe returns before sending, so the server sees one subscribe
                // per exchange and instrument pair. The comparison is ordinal and case-sensitive.
                if (this._realtimeSubscriptions[exchange].FirstOrDefault(x => x == instrumentIdentifier) != null)
                {
                    return;
                }

                // The pair is recorded before the request is sent. It stays recorded, and is
                // replayed after authentication, even if the server rejects it.
                this._realtimeSubscriptions[exchange].Add(instrumentIdentifier);

                // The last argument is the unsubscribe flag: false subscribes, and
                // UnSubscribeRealtime passes true.
                this._client.SubscribeRealtime(exchange, instrumentIdentifier, false);
            }
        }

        public void UnSubscribeRealtime(string exchange, string instrumentIdentifier)
        {
            lock (_locker)
            {
                if (!this._realtimeSubscriptions.ContainsKey(exchange))
                {
                    // Unknown exchanges or instruments return silently, with no request and no
                    // callback.
                    return;
                }

                if (this._realtimeSubscriptions[exchange].FirstOrDefault(x => x == instrumentIdentifier) == null)
                {
                    return;
                }

                // The entry is removed locally before the unsubscribe is sent. An empty list for
                // the exchange is left in the dictionary.
                this._realtimeSubscriptions[exchange].Remove(instrumentIdentifier);
                this._client.SubscribeRealtime(exchange, instrumentIdentifier, true);
            }
        }

        public void SubscribeSnapshot(string exchange, string instrumentIdentifier, int periodicity)
        {
            lock (_locker)
            {
                if (!this._snapshotSubscriptions.ContainsKey(exchange))
                {
                    this._snapshotSubscriptions.Add(exchange, new List<Tuple<string, PeriodicityType, int>>());
                }

                // The enum cast narrows the int to byte. In an unchecked context only the low 8
                // bits survive, so 257 becomes 1 and -1 becomes 255.
                var tmpPeriodicity = (PeriodicityType)periodicity;

                // Duplicates are detected on instrument plus periodicity only. A second call for
                // the same pair with a different period is dropped without sending anything.
                if (this._snapshotSubscriptions[exchange].FirstOrDefault(x => (x.Item1 == instrumentIdentifier) && (x.Item2 == tmpPeriodicity)) == null)
                {
                    // The three-argument form records period 1, so ResubscribeRealtime replays it
                    // with period 1.
                    this._snapshotSubscriptions[exchange].Add(new Tuple<string, PeriodicityType, int>(instrumentIdentifier, tmpPeriodicity, 1));
                    this._client.SubscribeSnapshot(exchange, instrumentIdentifier, tmpPeriodicity, 1, false);
                }
            }
        }

        public void SubscribeSnapshot(string exchange, string instrumentIdentifier, int periodicity, int period)
        {
            lock (_locker)
            {
                if (!this._snapshotSubscriptions.ContainsKey(exchange))
                {
                    this._snapshotSubscriptions.Add(exchange, new List<Tuple<string, PeriodicityType, int>>());
                }

                var tmpPeriodicity = (PeriodicityType)periodicity;

                // Like the three-argument overload, the duplicate test ignores period. If the
                // instrument and periodicity are already stored under any period, the new period
                // is neither stored nor sent.
                if (this._snapshotSubscriptions[exchange].FirstOrDefault(x => (x.Item1 == instrumentIdentifier) && (x.Item2 == tmpPeriodicity)) == null)
                {
                    this._snapshotSubscriptions[exchange].Add(new Tuple<string, PeriodicityType, int>(instrumentIdentifier, tmpPeriodicity, period));
                    this._client.SubscribeSnapshot(exchange, instrumentIdentifier, tmpPeriodicity, period, false);
                }
            }
        }

        public void UnSubscribeSnapshot(string exchange, string instrumentIdentifier, int periodicity)
        {
            lock (_locker)
            {
                var tmpPeriodicity = (PeriodicityType)periodicity;

                if (!this._snapshotSubscriptions.ContainsKey(exchange))
                {
                    return;
                }

                var tmpSubscription = this._snapshotSubscriptions[exchange].FirstOrDefault(x => (x.Item1 == instrumentIdentifier) && (x.Item2 == tmpPeriodicity));

                if (tmpSubscription == null)
                {
                    return;
                }

                this._snapshotSubscriptions[exchange].Remove(tmpSubscription);
                // The unsubscribe sends the period the removed entry was stored with.
                this._client.SubscribeSnapshot(exchange, instrumentIdentifier, tmpPeriodicity, tmpSubscription.Item3, true);
            }
        }

        public void UnSubscribeSnapshot(string exchange, string instrumentIdentifier, int periodicity, int period)
        {
            lock (_locker)
            {
                var tmpPeriodicity = (PeriodicityType)periodicity;

                if (!this._snapshotSubscriptions.ContainsKey(exchange))
                {
                    return;
                }

                // Unlike the three-argument overload, this match also requires the stored period.
                // A subscription stored with period 5 is not removed by a call passing period 1.
                var tmpSubscription = this._snapshotSubscriptions[exchange].FirstOrDefault(x => (x.Item1 == instrumentIdentifier) && (x.Item2 == tmpPeriodicity) && (x.Item3 == period));

                if (tmpSubscription == null)
                {
                    return;
                }

                this._snapshotSubscriptions[exchange].Remove(tmpSubscription);
                this._client.SubscribeSnapshot(exchange, instrumentIdentifier, tmpPeriodicity, period, true);
            }
        }

        public void SubscribeRealtimeGreeks(string exchange, string token)
        {
            lock (_locker)
            {
                if (!this._realtimeGreeksSubscriptions.ContainsKey(exchange))
                {
                    this._realtimeGreeksSubscriptions.Add(exchange, new List<string>());
                }

                // Duplicate tokens are ignored, so each exchange and token pair is sent once.
                if (this._realtimeGreeksSubscriptions[exchange].FirstOrDefault(x => x == token) != null)
                {
                    return;
                }

                this._realtimeGreeksSubscriptions[exchange].Add(token);
                this._client.SubscribeRealtimeGreeks(exchange, token, false);
            }
        }

        public void UnSubscribeRealtimeGreeks(string exchange, string token)
        {
            lock (_locker)
            {
                if (!this._realtimeGreeksSubscriptions.ContainsKey(exchange))
                {
                    return;
                }

                if (this._realtimeGreeksSubscriptions[exchange].FirstOrDefault(x => x == token) == null)
                {
                    return;
                }

                this._realtimeGreeksSubscriptions[exchange].Remove(token);
                // The flag true sends the unsubscribe for the greeks stream.
                this._client.SubscribeRealtimeGreeks(exchange, token, true);
            }
        }
        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier)
        {
            // The defaults are period 1 and max 0, with no date range and full identifiers.
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, 1, 0, null, null, null, false);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, string requestId)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, 1, 0, null, null, requestId, false);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, null, null, null, false);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, string requestId)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, null, null, requestId, false);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int max)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, max, null, null, null, false);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int max, string requestId)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, max, null, null, requestId, false);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int dateTimeFrom, int dateTimeTo)
        {
            // Only positive values count as given. With both positive, the full range is sent.
            // With only the start positive, the end is left open. In every other case the start
            // is DateTime.MinValue, and the end is dateTimeTo if positive, else open.
            if ((dateTimeFrom > 0) && (dateTimeTo > 0))
            {
                this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, dateTimeFrom.FromUnixTime(), dateTimeTo.FromUnixTime(), null, false);
                return;
            }

            if (dateTimeFrom > 0)
            {
                this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, dateTimeFrom.FromUnixTime(), null, null, false);
                return;
            }

            // This branch is reached whenever dateTimeFrom is not positive. With both zero, the
            // whole history is asked for.
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, DateTime.MinValue, (dateTimeTo > 0) ? dateTimeTo.FromUnixTime() : (DateTime?)null, null, false);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int dateTimeFrom, int dateTimeTo, string requestId)
        {
            // Same three-way range rule as the overload without requestId. requestId is passed
            // through unchanged on every branch.
            if ((dateTimeFrom > 0) && (dateTimeTo > 0))
            {
                this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, dateTimeFrom.FromUnixTime(), dateTimeTo.FromUnixTime(), requestId, false);
                return;
            }

            if (dateTimeFrom > 0)
            {
                this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, dateTimeFrom.FromUnixTime(), null, requestId, false);
                return;
            }

            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, DateTime.MinValue, (dateTimeTo > 0) ? dateTimeTo.FromUnixTime() : (DateTime?)null, requestId, false);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, bool isShortIdentifier)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, 1, 0, null, null, null, isShortIdentifier);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, string requestId, bool isShortIdentifier)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, 1, 0, null, null, requestId, isShortIdentifier);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, bool isShortIdentifier)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, null, null, null, isShortIdentifier);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, string requestId, bool isShortIdentifier)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, null, null, requestId, isShortIdentifier);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int max, bool isShortIdentifier)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, max, null, null, null, isShortIdentifier);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int max, string requestId, bool isShortIdentifier)
        {
            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, max, null, null, requestId, isShortIdentifier);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int dateTimeFrom, int dateTimeTo, bool isShortIdentifier)
        {
            // Same range rule as above, with isShortIdentifier forwarded.
            if ((dateTimeFrom > 0) && (dateTimeTo > 0))
            {
                this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, dateTimeFrom.FromUnixTime(), dateTimeTo.FromUnixTime(), null, isShortIdentifier);
                return;
            }

            if (dateTimeFrom > 0)
            {
                this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, dateTimeFrom.FromUnixTime(), null, null, isShortIdentifier);
                return;
            }

            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, DateTime.MinValue, (dateTimeTo > 0) ? dateTimeTo.FromUnixTime() : (DateTime?)null, null, isShortIdentifier);
        }

        public void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int dateTimeFrom, int dateTimeTo, string requestId, bool isShortIdentifier)
        {
            // Same range rule, forwarding both requestId and isShortIdentifier.
            if ((dateTimeFrom > 0) && (dateTimeTo > 0))
            {
                this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, dateTimeFrom.FromUnixTime(), dateTimeTo.FromUnixTime(), requestId, isShortIdentifier);
                return;
            }

            if (dateTimeFrom > 0)
            {
                this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, dateTimeFrom.FromUnixTime(), null, requestId, isShortIdentifier);
                return;
            }

            this._client.GetHistory(exchange, instrumentIdentifier, (HistoryType)periodicity, period, 0, DateTime.MinValue, (dateTimeTo > 0) ? dateTimeTo.FromUnixTime() : (DateTime?)null, requestId, isShortIdentifier);
        }

        public void GetExchanges()
        {
            this._client.GetExchanges();
        }

        public void GetInstrumentTypes(string exchange)
        {
            this._client.GetInstrumentTypes(exchange, "");
        }

        public void GetProducts(string exchange, string instrumentType)
        {
            this._client.GetProducts(exchange, instrumentType, "");
        }

        public void GetProducts(string exchange)
        {
            this._client.GetProducts(exchange, null, "");
        }

        public void GetExpiryDates(string exchange, string instrumentType, string product)
        {
            this._client.GetExpiryDates(exchange, instrumentType, product, "");
        }

        public void GetExpiryDates(string exchange, string instrumentType)
        {
            this._client.GetExpiryDates(exchange, instrumentType, null, "");
        }

        public void GetExpiryDates(string exchange)
        {
            this._client.GetExpiryDates(exchange, null, null, "");
        }

        public void GetStrikePrices(string exchange, string instrumentType, string product, string expiry, string optionType)
        {
            this._client.GetStrikePrices(exchange, instrumentType, product, expiry, optionType);
        }

        public void GetStrikePrices(string exchange, string instrumentType, string product, string expiry)
        {
            this._client.GetStrikePrices(exchange, instrumentType, product, expiry, null);
        }

        public void GetStrikePrices(string exchange, string instrumentType, string product)
        {
            this._client.GetStrikePrices(exchange, instrumentType, product, null, null);
        }

        public void GetStrikePrices(string exchange, string instrumentType)
        {
            this._client.GetStrikePrices(exchange, instrumentType, null, null, null);
        }

        public void GetStrikePrices(string exchange)
        {
            this._client.GetStrikePrices(exchange, null, null, null, null);
        }

        public void GetLastExchangesMessage(string exchange)
        {
            this._client.GetLastExchangesMessage(exchange, "");
        }

        public void GetLastMarketMessage(string exchange)
        {
            this._client.GetLastMarketMessage(exchange, "");
        }

        public void GetInstruments(string exchange)
        {
            // The fixed arguments send no filters and true for the last flag.
            this._client.GetInstruments(exchange, null, null, null, null, null, true, "");
        }

        public void GetLastQuote(string exchange, string instrumentIdentifier)
        {
            this._client.GetLastQuote(exchange, instrumentIdentifier, false);
        }

        public void GetLastQuote(string exchange, string instrumentIdentifier, bool isShortIdentifier)
        {
            this._client.GetLastQuote(exchange, instrumentIdentifier, isShortIdentifier);
        }

        public void GetServerInfo()
        {
            _client.GetServerInfo();
        }

        public void GetLastQuoteArray(string exchange, string instrumentIdentifiers)
        {
            var tmpInstrumentsList = new List<string>();

            // An empty string sends an empty list. A null string sends no request at all, because
            // of the separate null check below. Split does not trim, so "A, B" yields "A" and "
            // B".
            if (!string.IsNullOrEmpty(instrumentIdentifiers))
            {
                tmpInstrumentsList.AddRange(instrumentIdentifiers.Split(','));
            }

            if (instrumentIdentifiers != null)
            {
                this._client.GetLastQuoteArray(exchange, tmpInstrumentsList, false);
            }
        }

        public void GetLastQuoteArray(string exchange, string instrumentIdentifiers, bool isShortIdentifiers)
        {
            var tmpInstrumentsList = new List<string>();

            // Same null and empty handling as the overload above. Only null suppresses the
            // request.
            if (!string.IsNullOrEmpty(instrumentIdentifiers))
            {
                tmpInstrumentsList.AddRange(instrumentIdentifiers.Split(','));
            }

            if (instrumentIdentifiers != null)
            {
                this._client.GetLastQuoteArray(exchange, tmpInstrumentsList, isShortIdentifiers);
            }
        }

        public void GetLastQuoteOptionChain(string exchange, string product, string expiry, string optionType, string strikePrice)
        {
            // An empty exchange or product returns without a request or callback.
            if (string.IsNullOrEmpty(exchange) || string.IsNullOrEmpty(product))
            {
                return;
            }

            this._client.GetLastQuoteOptionChain(exchange, product, expiry, optionType, strikePrice);
        }

        public void GetLastQuoteOptionChain(string exchange, string product, string expiry, string optionType)
        {
            if (string.IsNullOrEmpty(exchange) || string.IsNullOrEmpty(product))
            {
                return;
            }

            this._client.GetLastQuoteOptionChain(exchange, product, expiry, optionType, null);
        }

        public void GetLastQuoteOptionChain(string exchange, string product, string expiry)
        {
            if (string.IsNullOrEmpty(exchange) || string.IsNullOrEmpty(product))
            {
                return;
            }

            this._client.GetLastQuoteOptionChain(exchange, product, expiry, null, null);
        }

        public void GetLastQuoteOptionChain(string exchange, string product)
        {
            if (string.IsNullOrEmpty(exchange) || string.IsNullOrEmpty(product))
            {
                return;
            }

            this._client.GetLastQuoteOptionChain(exchange, product, null, null, null);
        }

        public void GetSnapshot(string exchange, string instrumentIdentifiers, int periodicity, int period)
        {
            var tmpInstrumentsList = new List<string>();

            // A null identifier string sends nothing. An empty one still sends a request with an
            // empty list.
            if (!string.IsNullOrEmpty(instrumentIdentifiers))
            {
                tmpInstrumentsList.AddRange(instrumentIdentifiers.Split(','));
            }

            if (instrumentIdentifiers != null)
            {
                this._client.GetSnapshot(exchange, tmpInstrumentsList, (PeriodicityType)periodicity, period, false);
            }
        }

        public void GetSnapshot(string exchange, string instrumentIdentifiers, int periodicity, int period, bool isShortIdentifiers)
        {
            var tmpInstrumentsList = new List<string>();

            // Same null and empty handling as the four-argument GetSnapshot.
            if (!string.IsNullOrEmpty(instrumentIdentifiers))
            {
                tmpInstrumentsList.AddRange(instrumentIdentifiers.Split(','));
            }

            if (instrumentIdentifiers != null)
            {
                this._client.GetSnapshot(exchange, tmpInstrumentsList, (PeriodicityType)periodicity, period, isShortIdentifiers);
            }
        }

        public void GetExchangeSnapshots(string exchange, string periodicity, int period, string instrumentType, DateTime from, DateTime to)
        {
            // An empty exchange returns silently. The omitted filters are sent as null.
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, periodicity, period, instrumentType, from, to, "");
        }

        public void GetExchangeSnapshots(string exchange, string periodicity, int period, string instrumentType, DateTime from)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, periodicity, period, instrumentType, from, null, "");
        }

        public void GetExchangeSnapshots(string exchange, string periodicity, int period, string instrumentType)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, periodicity, period, instrumentType, null, null, "");
        }

        public void GetExchangeSnapshots(string exchange, string periodicity, int period)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, periodicity, period, null, null, null, "");
        }

        public void GetExchangeSnapshots(string exchange, string periodicity)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, periodicity, null, null, null, null, "");
        }

        public void GetExchangeSnapshots(string exchange)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, null, null, null, null, "");
        }

        public void GetExchangeSnapshots(string exchange, int period, string instrumentType, DateTime from, DateTime to)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, period, instrumentType, from, to, "");
        }

        public void GetExchangeSnapshots(string exchange, string periodicity, string instrumentType, DateTime from, DateTime to)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, periodicity, null, instrumentType, from, to, "");
        }

        public void GetExchangeSnapshots(string exchange, string periodicity, int period, DateTime from, DateTime to)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, periodicity, period, null, from, to, "");
        }

        public void GetExchangeSnapshots(string exchange, string instrumentType, DateTime from, DateTime to)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, null, instrumentType, from, to, "");
        }

        public void GetExchangeSnapshots(string exchange, int period, DateTime from, DateTime to)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, period, null, from, to, "");
        }

        public void GetExchangeSnapshots(string exchange, int period, string instrumentType, DateTime from)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, period, instrumentType, from, null, "");
        }

        public void GetExchangeSnapshots(string exchange, string periodicity, string instrumentType, DateTime from)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, periodicity, null, instrumentType, from, null, "");
        }

        public void GetExchangeSnapshots(string exchange, string periodicity, int period, DateTime from)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, periodicity, period, null, from, null, "");
        }

        public void GetExchangeSnapshots(string exchange, DateTime from, DateTime to)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, null, null, from, to, "");
        }

        public void GetExchangeSnapshots(string exchange, string instrumentType, DateTime from)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, null, instrumentType, from, null, "");
        }

        public void GetExchangeSnapshots(string exchange, string periodicity, string instrumentType)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, periodicity, null, instrumentType, null, null, "");
        }

        public void GetExchangeSnapshots(string exchange, int period, DateTime from)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, period, null, from, null, "");
        }

        public void GetExchangeSnapshots(string exchange, int period, string instrumentType)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, period, instrumentType, null, null, "");
        }

        public void GetExchangeSnapshots(string exchange, int period)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, period, null, null, null, "");
        }

        public void GetExchangeSnapshots(string exchange, DateTime from)
        {
            if (string.IsNullOrEmpty(exchange))
            {
                return;
            }

            this._client.GetExchangeSnapshots(exchange, null, null, null, from, null, "");
        }
        public void GetLimitation(bool xml)
        {
            _client.GetLimitation(xml);
        }

        #region Greeks

        public void GetLastQuoteOptionGreeks(string exchange, string token)
        {
            _client.GetLastQuoteOptionGreeks(exchange, token);
        }

        public void GetLastQuoteArrayOptionGreeks(string exchange, string tokens)
        {
            var tmpTokensList = new List<string>();

            // Same rule for tokens: null sends nothing, empty sends an empty list, and items are
            // not trimmed.
            if (!string.IsNullOrEmpty(tokens))
            {
                tmpTokensList.AddRange(tokens.Split(','));
            }

            if (tokens != null)
            {
                this._client.GetLastQuoteArrayOptionGreeks(exchange, tmpTokensList);
            }
        }

        /// <summary>
        /// Unlike GetLastQuoteOptionChain, there is no empty check here; the arguments go straight
        /// to the client.
        /// </summary>
        public void GetLastQuoteOptionGreeksChain(string exchange, string product)
        {
            this._client.GetLastQuoteOptionGreeksChain(exchange, product, null, null, null);
        }
        #endregion

        #endregion

        /// <summary>
        /// Sends a subscribe (flag false) for every entry in the three subscription dictionaries.
        /// It holds _locker for the whole replay so a concurrent Subscribe or UnSubscribe cannot
        /// change a list while it is being enumerated, which would throw. Snapshot entries are
        /// replayed with their stored period, not a default.
        /// </summary>
        private void ResubscribeRealtime()
        {
            lock (_locker)
            {
                foreach (var exchange in this._realtimeSubscriptions.Keys)
                {
                    foreach (var instrument in this._realtimeSubscriptions[exchange])
                    {
                        this._client.SubscribeRealtime(exchange, instrument, false);
                    }
                }

                foreach (var exchange in this._snapshotSubscriptions.Keys)
                {
                    foreach (var subscription in this._snapshotSubscriptions[exchange])
                    {
                        this._client.SubscribeSnapshot(exchange, subscription.Item1, subscription.Item2, subscription.Item3, false);
                    }
                }

                foreach (var exchange in this._realtimeGreeksSubscriptions.Keys)
                {
                    foreach (var token in this._realtimeGreeksSubscriptions[exchange])
                    {
                        this._client.SubscribeRealtimeGreeks(exchange, token, false);
                    }
                }
            }
        }

        void RealtimeResult(object sender, DS_RealtimeResult value)
        {
            this._callbackObject.OnRealtimeResult(value.RefState, new Quote()
            {
                AverageTradedPrice = value.AverageTradedPrice,
                BuyPrice = value.BuyPrice,
                BuyQty = value.BuyQty,
                Close = value.Close,
                Exchange = value.Exchange,
                High = value.High,
                InstrumentIdentifier = value.InstrumentIdentifier,
                LastTradePrice = value.LastTradePrice,
                LastTradeQty = value.LastTradeQty,
                LastTradeTime = value.LastTradeTime.ToUnixTime(),
                Low = value.Low,
                Open = value.Open,
                OpenInterest = value.OpenInterest,
                PreOpen = value.PreOpen,
                QuotationLot = value.QuotationLot,
                SellPrice = value.SellPrice,
                SellQty = value.SellQty,
                ServerTime = value.ServerTime.ToUnixTime(),
                TotalQtyTraded = value.TotalQtyTraded,
                Value = value.Value,
                BackadjustedInstrumentIdentifier = value.BackadjustedInstrumentIdentifier,
                OpenInterestChange = value.OpenInterestChange,
                PriceChange = value.PriceChange,
                PriceChangePercentage = value.PriceChangePercentage
            });
        }

        /// <summary>
        /// This handles the single realtime snapshot event. The list response is handled by the
        /// other SnapshotResult overload, which reports through OnSnapshotResult.
        /// </summary>
        void SnapshotResult(object sender, DS_RealtimeSnapshotResult value)
        {
            this._callbackObject.OnRealtimeSnapshotResult(value.RefState, new Snapshot()
            {
                Close = value.Close,
                Exchange = value.Exchange,
                High = value.High,
                InstrumentIdentifier = value.InstrumentIdentifier,
                LastTradeTime = value.LastTradeTime.ToUnixTime(),
                Low = value.Low,
                Open = value.Open,
                OpenInterest = value.OpenInterest,
                Periodicity = (byte)value.Periodicity,
                TradedQty = value.TradedQty,
                Period = value.Period
            });
        }

        void RealtimeGreeksResult(object sender, DS_RealtimeGreeksResult value)
        {
            this._callbackObject.OnRealtimeGreeksResult(value.RefState, new Greeks()
            {
                Exchange = value.Exchange,
                Timestamp = value.Timestamp.ToUnixTime(),
                Token = value.Token,
                Charm = value.Charm,
                Color = value.Color,
                DTR = value.DTR,
                Delta = value.Delta,
                Gamma = value.Gamma,
                IV = value.IV,
                IVVwap = value.IVVwap,
                Speed = value.Speed,
                Theta = value.Theta,
                ThetaGammaRatio = value.ThetaGammaRatio,
                ThetaVegaRatio = value.ThetaVegaRatio,
                Vanna = value.Vanna,
                Vega = value.Vega,
                Veta = value.Veta,
                Volga = value.Volga,
                Zomma = value.Zomma
            });
        }

        void LastQuoteResult(object sender, DS_LastQuoteResult value)
        {
            this._callbackObject.OnLastQuoteResult(value.RefState, new Quote()
            {
                AverageTradedPrice = value.AverageTradedPrice,
                BuyPrice = value.BuyPrice,
                BuyQty = value.BuyQty,
                Close = value.Close,
                Exchange = value.Exchange,
                High = value.High,
                InstrumentIdentifier = value.InstrumentIdentifier,
                LastTradePrice = value.LastTradePrice,
                LastTradeQty = value.LastTradeQty,
                LastTradeTime = value.LastTradeTime.ToUnixTime(),
                Low = value.Low,
                Open = value.Open,
                OpenInterest = value.OpenInterest,
                PreOpen = value.PreOpen,
                QuotationLot = value.QuotationLot,
                SellPrice = value.SellPrice,
                SellQty = value.SellQty,
                ServerTime = value.ServerTime.ToUnixTime(),
                TotalQtyTraded = value.TotalQtyTraded,
                Value = value.Value,
                BackadjustedInstrumentIdentifier = value.BackadjustedInstrumentIdentifier,
                OpenInterestChange = value.OpenInterestChange,
                PriceChange = value.PriceChange,
                PriceChangePercentage = value.PriceChangePercentage
            });
        }

        void LastQuoteArrayResult(object sender, DS_LastQuoteArrayResult value)
        {
            var tmpResult = new List<Quote>();

            foreach (var itm in value.Result)
            {
                tmpResult.Add(new Quote()
                {
                    AverageTradedPrice = itm.AverageTradedPrice,
                    BuyPrice = itm.BuyPrice,
                    BuyQty = itm.BuyQty,
                    Close = itm.Close,
                    Exchange = itm.Exchange,
                    High = itm.High,
                    InstrumentIdentifier = itm.InstrumentIdentifier,
                    LastTradePrice = itm.LastTradePrice,
                    LastTradeQty = itm.LastTradeQty,
                    LastTradeTime = itm.LastTradeTime.ToUnixTime(),
                    Low = itm.Low,
                    Open = itm.Open,
                    OpenInterest = itm.OpenInterest,
                    PreOpen = itm.PreOpen,
                    QuotationLot = itm.QuotationLot,
                    SellPrice = itm.SellPrice,
                    SellQty = itm.SellQty,
                    ServerTime = itm.ServerTime.ToUnixTime(),
                    TotalQtyTraded = itm.TotalQtyTraded,
                    Value = itm.Value,
                    BackadjustedInstrumentIdentifier = itm.BackadjustedInstrumentIdentifier,
                    OpenInterestChange = itm.OpenInterestChange,
                    PriceChange = itm.PriceChange,
                    PriceChangePercentage = itm.PriceChangePercentage
                });
            }

            var tmpResultArray = tmpResult.ToArray();

            // The length is passed beside the array for COM consumers. An empty result still
            // triggers the callback with length 0.
            this._callbackObject.OnLastQuoteArrayResult(value.RefState, tmpResultArray, tmpResultArray.Length);
        }

        void LastQuoteOptionChainResult(object sender, DS_LastQuoteOptionChainResult value)
        {
            var tmpResult = value.Result.Select(itm => new Quote()
            {
                AverageTradedPrice = itm.AverageTradedPrice,
                BuyPrice = itm.BuyPrice,
                BuyQty = itm.BuyQty,
                Close = itm.Close,
                Exchange = itm.Exchange,
                High = itm.High,
                InstrumentIdentifier = itm.InstrumentIdentifier,
                LastTradePrice = itm.LastTradePrice,
                LastTradeQty = itm.LastTradeQty,
                LastTradeTime = itm.LastTradeTime.ToUnixTime(),
                Low = itm.Low,
                Open = itm.Open,
                OpenInterest = itm.OpenInterest,
                PreOpen = itm.PreOpen,
                QuotationLot = itm.QuotationLot,
                SellPrice = itm.SellPrice,
                SellQty = itm.SellQty,
                ServerTime = itm.ServerTime.ToUnixTime(),
                TotalQtyTraded = itm.TotalQtyTraded,
                Value = itm.Value,
                BackadjustedInstrumentIdentifier = itm.BackadjustedInstrumentIdentifier,
                OpenInterestChange = itm.OpenInterestChange,
                PriceChange = itm.PriceChange,
                PriceChangePercentage = itm.PriceChangePercentage
            }).ToArray();

            // The reference state is rebuilt from the request fields instead of taken from
            // value.RefState. String.Format writes null fields as empty text, and the result is
            // upper-cased with the invariant culture. For example, exchange "nfo" and product
            // "abc" with the other fields null give "GETLASTQUOTEOPTIONCHAIN-NFO-ABC---". Callers
            // that match on this key must use the same format.
            var tmpRefState = string.Format(CultureInfo.InvariantCulture, "{0}-{1}-{2}-{3}-{4}-{5}", "GetLastQuoteOptionChain", value.Request.Exchange, value.Request.Product, value.Request.Expiry, value.Request.OptionType, value.Request.StrikePrice).ToUpper();

            this._callbackObject.OnLastQuoteOptionChainResult(tmpRefState, tmpResult, tmpResult.Length);
        }

        void ExchangeSnapshotResult(object sender, DS_ExchangeSnapshotResult value)
        {
            // The outer LastTradeTime is copied as is, while each item's LastTradeTime is
            // converted to Unix time.
            var tmpResult = value.Result.Select(exchangeSnapshot => new ExchangeSnapshot()
            {
                LastTradeTime = exchangeSnapshot.LastTradeTime,
                SnapshotItems = exchangeSnapshot.Result.Select(snapshot => new SnapshotItem()
                {
                    Close = snapshot.Close,
                    Exchange = snapshot.Exchange,
                    High = snapshot.High,
                    InstrumentIdentifier = snapshot.InstrumentIdentifier,
                    TradedQty = snapshot.TradedQty,
                    LastTradeTime = snapshot.LastTradeTime.ToUnixTime(),
                    Low = snapshot.Low,
                    Open = snapshot.Open,
                    OpenInterest = snapshot.OpenInterest,
                    BackadjustedInstrumentIdentifier = snapshot.BackadjustedInstrumentIdentifier
                }).ToArray()
            }).ToArray();

            // This uses the reference state carried on the request, not value.RefState.
            this._callbackObject.OnExchangeSnapshotResult(value.Request.RefState, tmpResult, tmpResult.Length);
        }

        /// <summary>
        /// This handles the list response to GetSnapshot. The single realtime snapshot uses the
        /// DS_RealtimeSnapshotResult overload.
        /// </summary>
        void SnapshotResult(object sender, DS_SnapshotResult value)
        {
            var tmpResult = new List<SnapshotItem>();

            foreach (var itm in value.Result)
            {
                tmpResult.Add(new SnapshotItem()
                {
                    Close = itm.Close,
                    Exchange = itm.Exchange,
                    High = itm.High,
                    InstrumentIdentifier = itm.InstrumentIdentifier,
                    TradedQty = itm.TradedQty,
                    LastTradeTime = itm.LastTradeTime.ToUnixTime(),
                    Low = itm.Low,
                    Open = itm.Open,
                    OpenInterest = itm.OpenInterest,
                    BackadjustedInstrumentIdentifier = itm.BackadjustedInstrumentIdentifier
                });
            }

            var tmpResultArray = tmpResult.ToArray();

            this._callbackObject.OnSnapshotResult(value.RefState, tmpResultArray, tmpResultArray.Length);
        }

        void LastMarketMessagesResult(object sender, DS_LastMarketMessagesResult value)
        {
            var tmpResult = new List<MarketMessage>();

            foreach (var itm in value.Result)
            {
                tmpResult.Add(new MarketMessage()
                {
                    Exchange = itm.Exchange,
                    MarketType = itm.MarketType,
                    ServerTime = itm.ServerTime.ToUnixTime(),
                    SessionID = itm.SessionID
                });
            }

            var tmpResultArray = tmpResult.ToArray();

            this._callbackObject.OnLastMarketMessagesResult(value.RefState, tmpResultArray, tmpResultArray.Length);
        }

        void LastExchangeMessagesResult(object sender, DS_LastExchangeMessagesResult value)
        {
            var tmpResult = new List<ExchangeMessage>();

            foreach (var itm in value.Result)
            {
                tmpResult.Add(new ExchangeMessage()
                {
                    Exchange = itm.Exchange,
                    Identifier = itm.Identifier,
                    Message = itm.Message,
                    ServerTime = itm.ServerTime.ToUnixTime()
                });
            }

            var tmpResultArray = tmpResult.ToArray();

            this._callbackObject.OnLastExchangeMessagesResult(value.RefState, tmpResultArray, tmpResultArray.Length);
        }

        void LastMarketMessagesItemResult(object sender, DS_LastMarketMessagesResultItem value)
        {
            this._callbackObject.OnLastMarketMessageResult(value.RefState, new MarketMessage()
            {
                Exchange = value.Exchange,
                MarketType = value.MarketType,
                ServerTime = value.ServerTime.ToUnixTime(),
                SessionID = value.SessionID
            });
        }

        void LastExchangeMessagesItemResult(object sender, DS_LastExchangeMessagesResultItem value)
        {
            this._callbackObject.OnLastExchangeMessageResult(value.RefState, new ExchangeMessage()
            {
                Exchange = value.Exchange,
                Identifier = value.Identifier,
                Message = value.Message,
                ServerTime = value.ServerTime.ToUnixTime()
            });
        }

        void InstrumentsResult(object sender, DS_InstrumentsResult value)
        {
            var tmpResult = new List<Instrument>();

            foreach (var itm in value.Result)
            {
                tmpResult.Add(new Instrument()
                {
                    Expiry = itm.Expiry,
                    Identifier = itm.Identifier,
                    IndexName = itm.IndexName,
                    Name = itm.Name,
                    OptionType = itm.OptionType,
                    PriceQuotationUnit = itm.PriceQuotationUnit,
                    Product = itm.Product,
                    ProductMonth = itm.ProductMonth,
                    StrikePrice = itm.StrikePrice,
                    UnderlyingAsset = itm.UnderlyingAsset,
                    UnderlyingAssetExpiry = itm.UnderlyingAssetExpiry
                });
            }

            var tmpResultArray = tmpResult.ToArray();

            this._callbackObject.OnInstrumentsResult(value.RefState, tmpResultArray, tmpResultArray.Length);
        }

        void InstrumentsOnSearchResult(object sender, DS_InstrumentsOnSearchResult value)
        {
            var tmpResult = new List<Instrument>();

            foreach (var itm in value.Result)
            {
                tmpResult.Add(new Instrument()
                {
                    Expiry = itm.Expiry,
                    Identifier = itm.Identifier,
                    IndexName = itm.IndexName,
                    Name = itm.Name,
                    OptionType = itm.OptionType,
                    PriceQuotationUnit = itm.PriceQuotationUnit,
                    Product = itm.Product,
                    ProductMonth = itm.ProductMonth,
                    StrikePrice = itm.StrikePrice,
                    UnderlyingAsset = itm.UnderlyingAsset,
                    UnderlyingAssetExpiry = itm.UnderlyingAssetExpiry
                });
            }

            var tmpResultArray = tmpResult.ToArray();

            this._callbackObject.OnInstrumentsOnSearchResult(value.RefState, value.Request.Exchange, value.Request.Search, tmpResultArray, tmpResultArray.Length);
        }

        /// <summary>
        /// userState is passed back untouched. The echoed request has its From and To converted to
        /// Unix time.
        /// </summary>
        void HistoryTickResult(object sender, DS_HistoryTickResult value, string userState)
        {
            var tmpResult = new List<HistoryTick>();

            foreach (var itm in value.Result)
            {
                tmpResult.Add(new HistoryTick()
                {
                    BuyPrice = itm.BuyPrice,
                    BuyQty = itm.BuyQty,
                    LastTradePrice = itm.LastTradePrice,
                    LastTradeTime = itm.LastTradeTime.ToUnixTime(),
                    OpenInterest = itm.OpenInterest,
                    QuotationLot = itm.QuotationLot,
                    SellPrice = itm.SellPrice,
                    SellQty = itm.SellQty,
                    TradedQty = itm.TradedQty
                });
            }

            // This echoes the original request parameters so the caller can match the response,
            // with periodicity narrowed to byte.
            var tmpRequest = new HistoryRequest()
            {
                Exchange = value.Request.Exchange,
                From = value.Request.From.ToUnixTime(),
                InstrumentIdentifier = value.Request.InstrumentIdentifier,
                Max = value.Request.Max,
                Period = value.Request.Period,
                Periodicity = (byte)value.Request.Periodicity,
                To = value.Request.To.ToUnixTime()
            };

            var tmpResultArray = tmpResult.ToArray();

            this._callbackObject.OnHistoryTickResult(value.RefState, tmpRequest, tmpResultArray, tmpResultArray.Length, userState);
        }

        /// <summary>
        /// Same echo of the request and userState as the tick handler.
        /// </summary>
        void HistoryOHLCResult(object sender, DS_HistoryOHLCResult value, string userState)
        {
            var tmpResult = new List<HistoryOHLC>();

            foreach (var itm in value.Result)
            {
                tmpResult.Add(new HistoryOHLC()
                {
                    Close = itm.Close,
                    High = itm.High,
                    LastTradeTime = itm.LastTradeTime.ToUnixTime(),
                    Low = itm.Low,
                    Open = itm.Open,
                    OpenInterest = itm.OpenInterest,
                    QuotationLot = itm.QuotationLot,
                    TradedQty = itm.TradedQty
                });
            }

            var tmpRequest = new HistoryRequest()
            {
                Exchange = value.Request.Exchange,
                From = value.Request.From.ToUnixTime(),
                InstrumentIdentifier = value.Request.InstrumentIdentifier,
                Max = value.Request.Max,
                Period = value.Request.Period,
                Periodicity = (byte)value.Request.Periodicity,
                To = value.Request.To.ToUnixTime()
            };

            var tmpResultArray = tmpResult.ToArray();

            this._callbackObject.OnHistoryOHLCResult(value.RefState, tmpRequest, tmpResultArray, tmpResultArray.Length, userState);
        }

        void ExchangesResult(object sender, DS_ExchangesResult value)
        {
            var tmpResult = new List<string>();

            foreach (var itm in value.Result)
            {
                tmpResult.Add(itm.Value);
            }

            var tmpResultArray = tmpResult.ToArray();

            this._callbackObject.OnExchangesResult(value.RefState, tmpResultArray, tmpResultArray.Length);
        }

        void InstrumentTypesResult(object sender, DS_InstrumentTypesResult value)
        {
            // The callback receives only the Value strings, in server order.
            var tmpResultArray = value.Result.Select(x => x.Value).ToArray();

            this._callbackObject.OnInstrumentsTypesResult(value.RefState, tmpResultArray, tmpResultArray.Length);
        }

        void ProductsResult(object sender, DS_ProductsResult value)
        {
            var tmpResultArray = value.Result.Select(x => x.Value).ToArray();

            this._callbackObject.OnProductsResult(value.RefState, tmpResultArray, tmpResultArray.Length);
        }

        void ExpiryDatesResult(object sender, DS_ExpiryDatesResult value)
        {
            var tmpResultArray = value.Result.Select(x => x.Value).ToArray();

            this._callbackObject.OnExpiryDatesResult(value.RefState, tmpResultArray, tmpResultArray.Length);
        }

        void StrikePricesResult(object sender, DS_StrikePricesResult value)
        {
            var tmpResultArray = value.Result.Select(x => x.Value).ToArray();

            this._callbackObject.OnStrikePricesResult(value.RefState, tmpResultArray, tmpResultArray.Length);
        }

        void LimitationResult(object sender, DS_LimitationResult value)
        {
            var tmpResult = new LimitationInfo();

            // When GeneralParams is missing, the limit fields keep the LimitationInfo defaults.
            if (value.GeneralParams != null)
            {
                tmpResult.AllowedBandwidthPerHour = value.GeneralParams.AllowedBandwidthPerHour;
                tmpResult.AllowedCallsPerHour = value.GeneralParams.AllowedCallsPerHour;
                tmpResult.AllowedBandwidthPerMonth = value.GeneralParams.AllowedBandwidthPerMonth;
                tmpResult.AllowedCallsPerMonth = value.GeneralParams.AllowedCallsPerMonth;
                tmpResult.Enabled = value.GeneralParams.Enabled;

                // ExpirationDate is set only when a value exists and is not DateTime.MinValue.
                // Otherwise it keeps its default.
                if (value.GeneralParams.ExpirationDate.HasValue)
                {
                    var tmpExpirationDate = value.GeneralParams.ExpirationDate.Value;

                    if (tmpExpirationDate != DateTime.MinValue)
                    {
                        tmpResult.ExpirationDate = tmpExpirationDate.ToUnixTime();
                    }
                }
            }

            var tmpExchangePermissions = new List<ExchangePermissions>();

            if (value.AllowedExchanges != null)
            {
                foreach (var itm in value.AllowedExchanges)
                {
                    var tmpPermissions = new ExchangePermissions()
                    {
                        ExchangeName = itm.ExchangeName,
                        DataDelay = itm.DataDelay,
                        AllowedInstruments = itm.AllowedInstruments,
                    };

                    // UsedInstrumentsInThisSession is never null in the output. A missing or empty
                    // source gives an empty array.
                    if ((itm.UsedInstrumentsInThisSession != null) && (itm.UsedInstrumentsInThisSession.Count > 0))
                    {

                        tmpPermissions.UsedInstrumentsInThisSession = itm.UsedInstrumentsInThisSession.Select(x => x.Value).ToArray();
                    }
                    else
                    {
                        tmpPermissions.UsedInstrumentsInThisSession = new string[] { };
                    }

                    tmpExchangePermissions.Add(tmpPermissions);
                }

            }

            var tmpAllowedExchanges = tmpExchangePermissions.ToArray();

            var tmpFunctionPermissions = new List<FunctionPermissions>();

            if (value.AllowedFunctions != null)
            {
                foreach (var itm in value.AllowedFunctions)
                {
                    tmpFunctionPermissions.Add(new FunctionPermissions()
                    {
                        FunctionName = itm.FunctionName,
                        IsEnabled = itm.IsEnabled,
                    });
                }
            }

            var tmpAllowedFunctions = tmpFunctionPermissions.ToArray();

            #region HistoryLimitation

            // HistoryLimitation stays unset when the server sends none.
            if (value.HistoryLimitation != null)
            {
                tmpResult.HistoryLimitation = new HistoryLimitation
                {
                    WeekEnabled = value.HistoryLimitation.WeekEnabled,
                    MonthEnabled = value.HistoryLimitation.MonthEnabled,
                    DayEnabled = value.HistoryLimitation.DayEnabled,
                    TickEnabled = value.HistoryLimitation.TickEnabled,
                    MaxEOD = value.HistoryLimitation.MaxEOD,
                    MaxIntraday = value.HistoryLimitation.MaxIntraday,
                    MaxTicks = value.HistoryLimitation.MaxTicks,
                    Hour_12Enabled = value.HistoryLimitation.Hour_12Enabled,
                    Hour_1Enabled = value.HistoryLimitation.Hour_1Enabled,
                    Hour_2Enabled = value.HistoryLimitation.Hour_2Enabled,
                    Hour_3Enabled = value.HistoryLimitation.Hour_3Enabled,
                    Hour_4Enabled = value.HistoryLimitation.Hour_4Enabled,
                    Hour_6Enabled = value.HistoryLimitation.Hour_6Enabled,
                    Hour_8Enabled = value.HistoryLimitation.Hour_8Enabled,
                    Minute_1Enabled = value.HistoryLimitation.Minute_1Enabled,
                    Minute_2Enabled = value.HistoryLimitation.Minute_2Enabled,
                    Minute_3Enabled = value.HistoryLimitation.Minute_3Enabled,
                    Minute_4Enabled = value.HistoryLimitation.Minute_4Enabled,
                    Minute_5Enabled = value.HistoryLimitation.Minute_5Enabled,
                    Minute_6Enabled = value.HistoryLimitation.Minute_6Enabled,
                    Minute_10Enabled = value.HistoryLimitation.Minute_10Enabled,
                    Minute_12Enabled = value.HistoryLimitation.Minute_12Enabled,
                    Minute_15Enabled = value.HistoryLimitation.Minute_15Enabled,
                    Minute_20Enabled = value.HistoryLimitation.Minute_20Enabled,
                    Minute_30Enabled = value.HistoryLimitation.Minute_30Enabled
                };
            }

            #endregion

            // Each array is passed with its length for COM callers that receive plain arrays. Both
            // arrays may be empty.
            this._callbackObject.OnLimitationResult(value.RefState, tmpResult, tmpAllowedExchanges, tmpAllowedExchanges.Length, tmpAllowedFunctions, tmpAllowedFunctions.Length);
        }

        void ServerInfoResult(object sender, DS_ServerInfoResult value)
        {
            // Only the server ID is forwarded.
            this._callbackObject.OnServerInfoResult(value.RefState, new ServerInfo() { ServerID = value.ServerID });
        }

        #region Greeks

        void LastQuoteOptionGreeksResult(object sender, DS_LastQuoteOptionGreeksResult value)
        {
            this._callbackObject.OnLastQuoteOptionGreeksResult(value.RefState, new Greeks()
            {
                Exchange = value.Exchange,
                Timestamp = value.Timestamp.ToUnixTime(),
                Token = value.Token,
                Charm = value.Charm,
                Color = value.Color,
                DTR = value.DTR,
                Delta = value.Delta,
                Gamma = value.Gamma,
                IV = value.IV,
                IVVwap = value.IVVwap,
                Speed = value.Speed,
                Theta = value.Theta,
                ThetaGammaRatio = value.ThetaGammaRatio,
                ThetaVegaRatio = value.ThetaVegaRatio,
                Vanna = value.Vanna,
                Vega = value.Vega,
                Veta = value.Veta,
                Volga = value.Volga,
                Zomma = value.Zomma
            });
        }

        void LastQuoteArrayOptionGreeksResult(object sender, DS_LastQuoteArrayOptionGreeksResult value)
        {
            // The length is passed beside the array for COM consumers.
            var tmpResult = value.Result.Select(itm => new Greeks()
            {
                Exchange = itm.Exchange,
                Timestamp = itm.Timestamp.ToUnixTime(),
                Token = itm.Token,
                Charm = itm.Charm,
                Color = itm.Color,
                DTR = itm.DTR,
                Delta = itm.Delta,
                Gamma = itm.Gamma,
                IV = itm.IV,
                IVVwap = itm.IVVwap,
                Speed = itm.Speed,
                Theta = itm.Theta,
                ThetaGammaRatio = itm.ThetaGammaRatio,
                ThetaVegaRatio = itm.ThetaVegaRatio,
                Vanna = itm.Vanna,
                Vega = itm.Vega,
                Veta = itm.Veta,
                Volga = itm.Volga,
                Zomma = itm.Zomma
            }).ToArray();

            this._callbackObject.OnLastQuoteArrayOptionGreeksResult(value.RefState, tmpResult, tmpResult.Length);
        }

        void LastQuoteOptionGreeksChainResult(object sender, DS_LastQuoteOptionGreeksChainResult value)
        {
            // The quote fields are copied here without ServerTime or
            // BackadjustedInstrumentIdentifier.
            var tmpResult = value.Result.Select(itm => new GreeksWithQuote()
            {
                AverageTradedPrice = itm.AverageTradedPrice,
                BuyPrice = itm.BuyPrice,
                BuyQty = itm.BuyQty,
                Close = itm.Close,
                Exchange = itm.Exchange,
                High = itm.High,
                InstrumentIdentifier = itm.InstrumentIdentifier,
                LastTradePrice = itm.LastTradePrice,
                LastTradeQty = itm.LastTradeQty,
                LastTradeTime = itm.LastTradeTime.ToUnixTime(),
                Low = itm.Low,
                Open = itm.Open,
                OpenInterest = itm.OpenInterest,
                PreOpen = itm.PreOpen,
                QuotationLot = itm.QuotationLot,
                SellPrice = itm.SellPrice,
                SellQty = itm.SellQty,
                TotalQtyTraded = itm.TotalQtyTraded,
                Value = itm.Value,
                Charm = itm.Charm,
                Color = itm.Color,
                DTR = itm.DTR,
                Delta = itm.Delta,
                Gamma = itm.Gamma,
                IV = itm.IV,
                IVVwap = itm.IVVwap,
                Speed = itm.Speed,
                Theta = itm.Theta,
                ThetaGammaRatio = itm.ThetaGammaRatio,
                ThetaVegaRatio = itm.ThetaVegaRatio,
                Vanna = itm.Vanna,
                Vega = itm.Vega,
                Veta = itm.Veta,
                Volga = itm.Volga,
                Zomma = itm.Zomma,
                PriceChangePercentage = itm.PriceChangePercentage,
                OpenInterestChange = itm.OpenInterestChange,
                PriceChange = itm.PriceChange
            }).ToArray();

            this._callbackObject.OnLastQuoteOptionGreeksChain(value.RefState, tmpResult, tmpResult.Length);
        }

        #endregion

        void RequestAcceptResult(object sender, DS_RequestAcceptResult value)
        {
            // Every accepted request reports Success true, tagged with the packet ID.
            this._callbackObject.OnRequestAcceptResult(new OperationResult() { Success = true, Message = string.Format("Request [{0}] accepted", value.PaketID) });
        }

        void RequestErrorResult(object sender, DS_RequestError value)
        {
            // The server message is embedded after the packet ID, with Success false.
            this._callbackObject.OnRequestErrorResult(new OperationResult() { Success = false, Message = string.Format("Server returned error for last request [{0}]: {1}", value.PaketID, value.Message) });
        }

        void AuthenticateResult(object sender, DS_AuthenticateResult value)
        {
            // The resubscription runs only on the complete branch.
            if (value.Complete)
            {
                this._callbackObject.OnAuthenticateResult(new OperationResult() { Success = true, Message = "Authentication complete. Now you can make data requests" });
                // Replays every stored realtime, snapshot and greeks subscription after each
                // successful authentication. The dictionaries survive Disconnect and reconnects,
                // so a fresh Connect followed by Authenticate restores what the caller had
                // subscribed. This runs only after the success callback, and never on failure.
                this.ResubscribeRealtime();
            }
            else
            {
                this._callbackObject.OnAuthenticateResult(new OperationResult() { Success = false, Message = "Authentication failed with message: " + value.Message });
            }
        }

        void ConnectComple(object sender, EventArgs e)
        {
            this._callbackObject.OnConnectComple(new OperationResult() { Success = true, Message = "Connection Complete." });
        }

        void Reconnecting(object sender, EventArgs e)
        {
            // Reports Success true, because reconnecting is a progress notice rather than an
            // error.
            this._callbackObject.OnReconnecting(new OperationResult() { Success = true, Message = "Connection was broken. Reconnecting to server" });
        }

        void ConnectFailed(object sender, EventArgs e)
        {
            this._callbackObject.OnConnectFailed(new OperationResult() { Success = false, Message = "Connect Failed. Check Host and Port." });
        }

        void BeginConnect(object sender, EventArgs e)
        {
            this._callbackObject.OnBeginConnect(new OperationResult() { Success = true, Message = "Connection Started." });
        }
    }
}
