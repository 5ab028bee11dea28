/*
 * One instrument's quote: trade, buy and sell sides, open, high, low and close, totals and
 * changes, used for last quotes, quote arrays, option chains and realtime updates.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Quote of one instrument.
    /// </summary>
    [ComVisible(true)]
    public class Quote
    {
        public double AverageTradedPrice { get; set; }
        public double BuyPrice { get; set; }
        public long BuyQty { get; set; }
        public double Close { get; set; }
        public string Exchange { get; set; }
        public double High { get; set; }
        public string InstrumentIdentifier { get; set; }
        public double LastTradePrice { get; set; }
        public long LastTradeQty { get; set; }
        /// <summary>
        /// LastTradeTime, like ServerTime, is a long rather than a DateTime.
        /// </summary>
        public long LastTradeTime { get; set; }
        public double Low { get; set; }
        public double Open { get; set; }
        /// <summary>
        /// OpenInterest and OpenInterestChange are longs, while PriceChange and
        /// PriceChangePercentage are doubles.
        /// </summary>
        public long OpenInterest { get; set; }
        public bool PreOpen { get; set; }
        public long QuotationLot { get; set; }
        public double SellPrice { get; set; }
        public long SellQty { get; set; }
        public long TotalQtyTraded { get; set; }
        public double Value { get; set; }
        /// <summary>
        /// ServerTime and BackadjustedInstrumentIdentifier appear only here, not in the matching
        /// quote part of GreeksWithQuote.
        /// </summary>
        public long ServerTime { get; set; }
        public string BackadjustedInstrumentIdentifier { get; set; }
        public long OpenInterestChange { get; set; }
        public double PriceChange { get; set; }
        public double PriceChangePercentage { get; set; }
    }
}
