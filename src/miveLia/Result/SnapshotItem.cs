/*
 * One bar in the array passed to OnSnapshotResult.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// One snapshot bar in a snapshot list.
    /// </summary>
    [ComVisible(true)]
    public class SnapshotItem
    {
        public string Exchange { get; set; }
        public string InstrumentIdentifier { get; set; }
        /// <summary>
        /// Unlike Snapshot it carries a back-adjusted identifier but no Periodicity or Period, and
        /// it has no QuotationLot as the history bars do.
        /// </summary>
        public string BackadjustedInstrumentIdentifier { get; set; }
        public long LastTradeTime { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
        public long TradedQty { get; set; }
        public long OpenInterest { get; set; }
    }
}
