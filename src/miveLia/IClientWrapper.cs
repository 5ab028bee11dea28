/*
 * Declares the COM-visible command surface of ClientWrapper: licensing calls, ID queries,
 * connection control, subscriptions and one-shot data requests. Apart from the two ID getters and
 * the constant properties, every member returns nothing, so results come back through the
 * ICallbackService passed to Connect. Optional arguments are expressed as overloads, and .NET
 * exports overloads of one name to COM with numbered suffixes in declaration order, so inserting
 * or reordering an overload changes the names COM clients see.
 */
using System;
using System.Runtime.InteropServices;

namespace miveLia
{
    /// <summary>
    /// COM interface of ClientWrapper.
    /// </summary>
    [ComVisible(true)]
    public interface IClientWrapper
    {
        /// <summary>
        /// RegisterApplication and GetApplicationAccess both take appID, brokerName and appName,
        /// while DeactivateApplication identifies the application by userEmail and appName instead.
        /// </summary>
        void RegisterApplication(string userName, string userEmail, string phoneNumber, string appID, string brokerName, string appName);
        void DeactivateApplication(string userEmail, string appName);
        void GetApplicationAccess(string appID, string brokerName, string appName);
        /// <summary>
        /// The only methods that hand back a value directly rather than through a callback.
        /// </summary>
        string GetApplicaitonID();
        string GetHardwareID();
        /// <summary>
        /// Get-only int properties whose type matches the periodicity parameters of GetHistory and
        /// the snapshot subscriptions.
        /// </summary>
        int PERIODICITY_TICK { get; }
        int PERIODICITY_MINUTE { get; }
        int PERIODICITY_HOUR { get; }
        int PERIODICITY_DAY { get; }
        int PERIODICITY_WEEK { get; }
        int PERIODICITY_MONTH { get; }
        string FREQURENCY_CODE_ANUAL { get; }
        string FREQURENCY_CODE_QUARTER { get; }
        string FREQURENCY_CODE_ANY { get; }
        /// <summary>
        /// Takes the ICallbackService that receives results, the server's host and port, and a
        /// logging switch.
        /// </summary>
        void Connect(ICallbackService callbackObject, string host, int port, bool logEnabled);
        void Disconnect();
        void Authenticate(string authenticationKey);
        /// <summary>
        /// Realtime and greeks subscriptions each have a matching UnSubscribe method with the same
        /// arguments.
        /// </summary>
        void SubscribeRealtime(string exchange, string instrumentIdentifier);
        void UnSubscribeRealtime(string exchange, string instrumentIdentifier);
        /// <summary>
        /// Snapshot subscriptions come with and without period, and an UnSubscribeSnapshot overload
        /// exists for each form with the same arguments.
        /// </summary>
        void SubscribeSnapshot(string exchange, string instrumentIdentifier, int periodicity);
        void SubscribeSnapshot(string exchange, string instrumentIdentifier, int periodicity, int period);
        void UnSubscribeSnapshot(string exchange, string instrumentIdentifier, int periodicity);
        void UnSubscribeSnapshot(string exchange, string instrumentIdentifier, int periodicity, int period);
        void SubscribeRealtimeGreeks(string exchange, string token);
        void UnSubscribeRealtimeGreeks(string exchange, string token);
        /// <summary>
        /// Sixteen overloads: the first eight combine an optional period, max or from/to range with
        /// an optional trailing requestId, and the last eight repeat the same list with a trailing
        /// isShortIdentifier flag; max and the range are offered only together with period.
        /// </summary>
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, string requestId);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, string requestId);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int max);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int max, string requestId);
        /// <summary>
        /// The range bounds are ints, the type DateTimeExtensions.FromUnixTime extends, whereas
        /// GetExchangeSnapshots takes DateTime values.
        /// </summary>
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int dateTimeFrom, int dateTimeTo);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int dateTimeFrom, int dateTimeTo, string requestId);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, bool isShortIdentifier);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, string requestId, bool isShortIdentifier);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, bool isShortIdentifier);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, string requestId, bool isShortIdentifier);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int max, bool isShortIdentifier);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int max, string requestId, bool isShortIdentifier);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int dateTimeFrom, int dateTimeTo, bool isShortIdentifier);
        void GetHistory(int periodicity, string exchange, string instrumentIdentifier, int period, int dateTimeFrom, int dateTimeTo, string requestId, bool isShortIdentifier);
        /// <summary>
        /// Catalogue queries narrow step by step through exchange, instrument type, product, expiry
        /// and option type, and each shorter overload drops filters from the end.
        /// </summary>
        void GetExchanges();
        void GetInstrumentTypes(string exchange);
        void GetProducts(string exchange, string instrumentType);
        void GetProducts(string exchange);
        void GetExpiryDates(string exchange, string instrumentType, string product);
        void GetExpiryDates(string exchange, string instrumentType);
        void GetExpiryDates(string exchange);
        void GetStrikePrices(string exchange, string instrumentType, string product, string expiry, string optionType);
        void GetStrikePrices(string exchange, string instrumentType, string product, string expiry);
        void GetStrikePrices(string exchange, string instrumentType, string product);
        void GetStrikePrices(string exchange, string instrumentType);
        void GetStrikePrices(string exchange);
        void GetLastExchangesMessage(string exchange);
        void GetLastMarketMessage(string exchange);
        void GetInstruments(string exchange);
        /// <summary>
        /// GetLastQuote and GetLastQuoteArray offer the isShortIdentifier switch as an extra
        /// overload, as GetHistory does.
        /// </summary>
        void GetLastQuote(string exchange, string instrumentIdentifier);
        void GetLastQuote(string exchange, string instrumentIdentifier, bool isShortIdentifier);
        void GetServerInfo();
        /// <summary>
        /// Several identifiers are passed as a single string, not as an array.
        /// </summary>
        void GetLastQuoteArray(string exchange, string instrumentIdentifiers);
        void GetLastQuoteArray(string exchange, string instrumentIdentifiers, bool isShortIdentifiers);
        /// <summary>
        /// Option chain filters likewise drop from the end, down to exchange and product.
        /// </summary>
        void GetLastQuoteOptionChain(string exchange, string product, string expiry, string optionType, string strikePrice);
        void GetLastQuoteOptionChain(string exchange, string product, string expiry, string optionType);
        void GetLastQuoteOptionChain(string exchange, string product, string expiry);
        void GetLastQuoteOptionChain(string exchange, string product);
        void GetSnapshot(string exchange, string instrumentIdentifiers, int periodicity, int period);
        void GetSnapshot(string exchange, string instrumentIdentifiers, int periodicity, int period, bool isShortIdentifiers);
        /// <summary>
        /// Twenty-one overloads picked purely by argument types. A lone string after exchange is
        /// the periodicity in (exchange, periodicity) but the instrument type in (exchange,
        /// instrumentType, from) and (exchange, instrumentType, from, to), because only one
        /// signature of each shape can exist.
        /// </summary>
        void GetExchangeSnapshots(string exchange, string periodicity, int period, string instrumentType, DateTime from, DateTime to);
        void GetExchangeSnapshots(string exchange, string periodicity, int period, string instrumentType, DateTime from);
        void GetExchangeSnapshots(string exchange, string periodicity, int period, string instrumentType);
        void GetExchangeSnapshots(string exchange, string periodicity, int period);
        void GetExchangeSnapshots(string exchange, string periodicity);
        void GetExchangeSnapshots(string exchange);
        void GetExchangeSnapshots(string exchange, int period, string instrumentType, DateTime from, DateTime to);
        void GetExchangeSnapshots(string exchange, string periodicity, string instrumentType, DateTime from, DateTime to);
        void GetExchangeSnapshots(string exchange, string periodicity, int period, DateTime from, DateTime to);
        void GetExchangeSnapshots(string exchange, string instrumentType, DateTime from, DateTime to);
        void GetExchangeSnapshots(string exchange, int period, DateTime from, DateTime to);
        void GetExchangeSnapshots(string exchange, int period, string instrumentType, DateTime from);
        void GetExchangeSnapshots(string exchange, string periodicity, string instrumentType, DateTime from);
        void GetExchangeSnapshots(string exchange, string periodicity, int period, DateTime from);
        void GetExchangeSnapshots(string exchange, DateTime from, DateTime to);
        void GetExchangeSnapshots(string exchange, string instrumentType, DateTime from);
        void GetExchangeSnapshots(string exchange, string periodicity, string instrumentType);
        void GetExchangeSnapshots(string exchange, int period, DateTime from);
        void GetExchangeSnapshots(string exchange, int period, string instrumentType);
        void GetExchangeSnapshots(string exchange, int period);
        void GetExchangeSnapshots(string exchange, DateTime from);
        void GetLimitation(bool xml);
        /// <summary>
        /// Greeks calls identify options by token rather than instrument identifier, with several
        /// tokens again sharing one string.
        /// </summary>
        void GetLastQuoteOptionGreeks(string exchange, string token);
        void GetLastQuoteArrayOptionGreeks(string exchange, string tokens);
        void GetLastQuoteOptionGreeksChain(string exchange, string product);
    }
}
