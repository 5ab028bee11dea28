/*
 * Option greeks for one token at one moment, delivered singly for realtime and last-quote greeks
 * and as an array for several tokens.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Option greeks of one token.
    /// </summary>
    [ComVisible(true)]
    public class Greeks
    {
        /// <summary>
        /// Exchange and Token identify the option; Timestamp is a long rather than a DateTime, like
        /// the other time fields of these result classes.
        /// </summary>
        public string Exchange { get; set; }
        public string Token { get; set; }
        public long Timestamp { get; set; }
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
