using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Message published by an exchange.
    /// </summary>
    [ComVisible(true)]
    public class ExchangeMessage
    {
        public string Exchange { get; set; }
        public string Identifier { get; set; }
        public string Message { get; set; }
        public long ServerTime { get; set; }
    }
}
