/*
 * Declares the callbacks through which results reach the caller's code; every method returns void
 * and receives its data as arguments. Connection and request-status events carry an
 * OperationResult, while data callbacks start with a refState string. Collections arrive as a
 * typed array plus a separate int length, and a few callbacks also echo request inputs back.
 */
using miveLia.Request;
using miveLia.Result;
using System.Runtime.InteropServices;

namespace miveLia
{
    /// <summary>
    /// Result callbacks of ClientWrapper; the caller implements it.
    /// </summary>
    [ComVisible(true)]
    public interface ICallbackService
    {
        /// <summary>
        /// Connection lifecycle and request-status events; only these take an OperationResult.
        /// </summary>
        void OnBeginConnect(OperationResult result);
        void OnConnectComple(OperationResult result);
        void OnConnectFailed(OperationResult result);
        void OnReconnecting(OperationResult result);
        void OnAuthenticateResult(OperationResult result);
        void OnRequestAcceptResult(OperationResult result);
        void OnRequestErrorResult(OperationResult result);
        /// <summary>
        /// Register and deactivate report only a message string, while the access query delivers a
        /// full ApplicationAccessMessage.
        /// </summary>
        void OnRegisterApplicationResult(string refState, string message);
        void OnDeactivateApplicationResult(string refState, string message);
        void OnApplicationAccessResult(string refState, ApplicationAccessMessage result);
        /// <summary>
        /// Catalogue lookups return plain string arrays; only the instrument lists use Instrument
        /// objects.
        /// </summary>
        void OnExchangesResult(string refState, string[] result, int length);
        void OnInstrumentsTypesResult(string refState, string[] result, int length);
        void OnProductsResult(string refState, string[] result, int length);
        void OnExpiryDatesResult(string refState, string[] result, int length);
        void OnStrikePricesResult(string refState, string[] result, int length);
        void OnInstrumentsResult(string refState, Instrument[] result, int length);
        /// <summary>
        /// Echoes the exchange and the search text alongside the matches.
        /// </summary>
        void OnInstrumentsOnSearchResult(string refState, string exchange, string search, Instrument[] result, int length);
        /// <summary>
        /// History callbacks also return the HistoryRequest and a userState string, so one handler
        /// can tell several outstanding history requests apart.
        /// </summary>
        void OnHistoryTickResult(string refState, HistoryRequest request, HistoryTick[] result, int length, string userState);
        void OnHistoryOHLCResult(string refState, HistoryRequest request, HistoryOHLC[] result, int length, string userState);
        void OnLastExchangeMessageResult(string refState, ExchangeMessage result);
        void OnLastMarketMessageResult(string refState, MarketMessage result);
        void OnLastExchangeMessagesResult(string refState, ExchangeMessage[] result, int length);
        void OnLastMarketMessagesResult(string refState, MarketMessage[] result, int length);
        void OnLastQuoteResult(string refState, Quote result);
        void OnLastQuoteArrayResult(string refState, Quote[] result, int length);
        /// <summary>
        /// Option chains reuse the Quote type rather than a dedicated one.
        /// </summary>
        void OnLastQuoteOptionChainResult(string refState, Quote[] result, int length);
        void OnRealtimeResult(string refState, Quote result);
        void OnRealtimeSnapshotResult(string refState, Snapshot result);
        void OnSnapshotResult(string refState, SnapshotItem[] result, int length);
        void OnExchangeSnapshotResult(string refState, ExchangeSnapshot[] result, int length);
        void OnRealtimeGreeksResult(string refState, Greeks result);
        void OnLastQuoteOptionGreeksResult(string refState, Greeks result);
        void OnLastQuoteArrayOptionGreeksResult(string refState, Greeks[] result, int length);
        void OnLastQuoteOptionGreeksChain(string refState, GreeksWithQuote[] result, int length);
        /// <summary>
        /// Two arrays, each with its own length argument, plus a single LimitationInfo.
        /// </summary>
        void OnLimitationResult(string refState, LimitationInfo limitation, ExchangePermissions[] exchanges, int exchangesLength, FunctionPermissions[] functions, int functionsLength);
        void OnServerInfoResult(string refState, ServerInfo result);
    }
}
