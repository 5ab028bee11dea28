/*
 * One bar of an OHLC history result, with its time as a long and its quantities as longs.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// One history bar.
    /// </summary>
    [ComVisible(true)]
    public class HistoryOHLC
    {
        public long LastTradeTime { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
        public long TradedQty { get; set; }
        public long OpenInterest { get; set; }
        /// <summary>
        /// QuotationLot is carried per bar, as it is per tick.
        /// </summary>
        public long QuotationLot { get; set; }
    }
}
