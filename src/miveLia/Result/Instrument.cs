/*
 * Describes one instrument for the instrument list and search callbacks.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Instrument description.
    /// </summary>
    [ComVisible(true)]
    public class Instrument
    {
        public string Identifier { get; set; }
        public string Name { get; set; }
        public string IndexName { get; set; }
        public string Product { get; set; }
        public string ProductMonth { get; set; }
        /// <summary>
        /// Expiry, StrikePrice and the other fields are all strings, so dates and prices arrive as
        /// text and any parsing falls to the caller.
        /// </summary>
        public string Expiry { get; set; }
        public string OptionType { get; set; }
        public string StrikePrice { get; set; }
        public string PriceQuotationUnit { get; set; }
        public string UnderlyingAsset { get; set; }
        public string UnderlyingAssetExpiry { get; set; }
    }
}
