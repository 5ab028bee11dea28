/*
 * Numbers the packet types sent over the wire and the bar sizes used by snapshots and history;
 * every enum here is byte-based, so each value fits in the single MsgID byte.
 */
using System;

namespace nimbleStream.DataStream
{
	/// <summary>
	/// Message IDs, one per packet class
	/// </summary>
	public enum CMD : byte
	{
		/// <summary>
		/// Only StringType has an explicit value and each later member is one higher, so
		/// RequestError is 2, ApplicationAccessRequest 68, ApplicationAccessResult 69 and the last
		/// member 80; inserting or removing a member renumbers everything after it.
		/// </summary>
		StringType = 1,
		RequestError,
		RequestAcceptResult,
		AuthenticateRequest,
		AuthenticateResult,
		RealtimeRequest,
		RealtimeResult,
		RealtimeSnapshotRequest,
		RealtimeSnapshotResult,
		RealtimeGreeksRequest,
		RealtimeGreeksResult,
		HistoryRequest,
		HistoryTickResult,
		HistoryTickResultItem,
		HistoryOHLCResult,
		HistoryOHLCResultItem,
		ExchangesRequest,
		ExchangesResult,
		InstrumentTypesRequest,
		InstrumentTypesResult,
		ProductsRequest,
		ProductsResult,
		ExpiryDatesRequest,
		ExpiryDatesResult,
		StrikePricesRequest,
		StrikePricesResult,
		InstrumentsRequest,
		InstrumentsResult,
		InstrumentsOnSearchResult,
		InstrumentsResultItem,
		LastQuoteRequest,
		LastQuoteResult,
		LastQuoteArrayRequest,
		LastQuoteArrayResult,
		LastQuoteOptionChainRequest,
		LastQuoteOptionChainResult,
		SnapshotRequest,
		SnapshotResult,
		SnapshotResultItem,
		ExchangeSnapshotRequest,
		ExchangeSnapshotResult,
		ExchangeSnapshotResultItem,
		LastExchangeMessagesRequest,
		LastExchangeMessagesResult,
		LastExchangeMessagesResultItem,
		LastMarketMessagesRequest,
		LastMarketMessagesResult,
		LastMarketMessagesResultItem,
		LimitationRequest,
		LimitationResult,
		LimitationGeneralParams,
		LimitationExchange,
		LimitationFunction,
		LimitationHistory,
		ServerInfoRequest,
		ServerInfoResult,
		LastQuoteOptionGreeksRequest,
		LastQuoteOptionGreeksResult,
		LastQuoteArrayOptionGreeksRequest,
		LastQuoteArrayOptionGreeksResult,
		LastQuoteOptionGreeksChainRequest,
		LastQuoteOptionGreeksChainResult,
		LastQuoteOptionGreeksChainResultItem,
		RegisterApplicationRequest,
		RegisterApplicationResult,
		DeactivateApplicationRequest,
		DeactivateApplicationResult,
		/// <summary>
		/// Cast to byte as MsgID by DS_ApplicationAccessRequest and DS_ApplicationAccessResult.
		/// </summary>
		ApplicationAccessRequest,
		ApplicationAccessResult,
		FundamentalDataRequest,
		FundamentalDataResult,
		FundamentalDataResultItem,
		FundamentalIndicatorsRequest,
		FundamentalIndicatorsResult,
		FundamentalIndicatorsResultItem,
		FundamentalInstrumentsRequest,
		FundamentalInstrumentsResult,
		FundamentalSupportedIndicatorsRequest,
		FundamentalSupportedIndicatorsResult,
		FundamentalSupportedIndicatorsResultItem
	}

	/// <summary>
	/// Bar periodicity of realtime snapshots and snapshots
	/// </summary>
	public enum PeriodicityType : byte
	{
		/// <summary>
		/// PeriodicityType and HistoryType share the values 0 to 5 but are distinct types, so
		/// moving a value between them needs an explicit cast.
		/// </summary>
		Tick = 0,
		Minute = 1,
		Hour = 2,
		Day = 3,
		Week = 4,
		Month = 5
	}

	/// <summary>
	/// Periodicity of history requests
	/// </summary>
	public enum HistoryType : byte
	{
		/// <summary>
		/// Its values mirror PeriodicityType member for member.
		/// </summary>
		Tick = 0,
		Minute = 1,
		Hour = 2,
		Day = 3,
		Week = 4,
		Month = 5
	}
}
