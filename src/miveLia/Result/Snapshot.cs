/*
 * A single bar pushed by a realtime snapshot subscription, tagged with its exchange and
 * instrument.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Realtime snapshot bar of one instrument.
    /// </summary>
    [ComVisible(true)]
    public class Snapshot
    {
        public string Exchange { get; set; }
        public string InstrumentIdentifier { get; set; }
        public long LastTradeTime { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
        public long TradedQty { get; set; }
        public long OpenInterest { get; set; }
        /// <summary>
        /// Periodicity is a byte and Period an int, whereas SubscribeSnapshot takes both as ints.
        /// </summary>
        public byte Periodicity { get; set; }
        public int Period { get; set; }
    }
}
