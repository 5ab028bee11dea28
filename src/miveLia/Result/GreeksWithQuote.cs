/*
 * Merges a quote and its greeks into one object per chain entry, delivered as an array to
 * OnLastQuoteOptionGreeksChain.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Quote and greeks of one option in a chain.
    /// </summary>
    [ComVisible(true)]
    public class GreeksWithQuote
    {
        /// <summary>
        /// These quote fields match Quote by name and type, except that ServerTime and
        /// BackadjustedInstrumentIdentifier are absent.
        /// </summary>
        public double AverageTradedPrice { get; set; }
        public double BuyPrice { get; set; }
        public long BuyQty { get; set; }
        public double Close { get; set; }
        /// <summary>
        /// Exchange and InstrumentIdentifier identify the entry; there is no Token field as in
        /// Greeks.
        /// </summary>
        public string Exchange { get; set; }
        public double High { get; set; }
        public string InstrumentIdentifier { get; set; }
        public double LastTradePrice { get; set; }
        public long LastTradeQty { get; set; }
        public long LastTradeTime { get; set; }
        public double Low { get; set; }
        public double Open { get; set; }
        public long OpenInterest { get; set; }
        public bool PreOpen { get; set; }
        public long QuotationLot { get; set; }
        public double SellPrice { get; set; }
        public long SellQty { get; set; }
        public long TotalQtyTraded { get; set; }
        public double Value { get; set; }
        public double PriceChange { get; set; }
        public double PriceChangePercentage { get; set; }
        public long OpenInterestChange { get; set; }
        /// <summary>
        /// The sixteen greek values match Greeks by name, while its Exchange, Token and Timestamp
        /// have no counterpart here, leaving the quote's LastTradeTime as the only time field.
        /// </summary>
        public double Charm { get; set; }
        public double Color { get; set; }
        public double DTR { get; set; }
        public double Delta { get; set; }
        public double Gamma { get; set; }
        public double IV { get; set; }
        public double IVVwap { get; set; }
        public double Speed { get; set; }
        public double Theta { get; set; }
        public double ThetaGammaRatio { get; set; }
        public double ThetaVegaRatio { get; set; }
        public double Vanna { get; set; }
        public double Vega { get; set; }
        public double Veta { get; set; }
        public double Volga { get; set; }
        public double Zomma { get; set; }
    }
}
