using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Market state message of an exchange.
    /// </summary>
    [ComVisible(true)]
    public class MarketMessage
    {
        public string Exchange { get; set; }
        public string MarketType { get; set; }
        public string SessionID { get; set; }
        public long ServerTime { get; set; }
    }
}
