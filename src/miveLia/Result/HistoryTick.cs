/*
 * One traded tick of a history result, pairing the trade price and quantity with buy and sell
 * price and quantity.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// One history tick.
    /// </summary>
    [ComVisible(true)]
    public class HistoryTick
    {
        /// <summary>
        /// Time is a long, like LastTradeTime elsewhere.
        /// </summary>
        public long LastTradeTime { get; set; }
        public double LastTradePrice { get; set; }
        public long TradedQty { get; set; }
        public double BuyPrice { get; set; }
        public long BuyQty { get; set; }
        public double SellPrice { get; set; }
        public long SellQty { get; set; }
        public long OpenInterest { get; set; }
        public long QuotationLot { get; set; }
    }
}
