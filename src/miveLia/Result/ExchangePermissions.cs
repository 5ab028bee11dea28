/*
 * Per-exchange permissions delivered as an array to OnLimitationResult: data delay, instrument
 * allowance and the instruments already used this session.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Account permissions on one exchange.
    /// </summary>
    [ComVisible(true)]
    public class ExchangePermissions
    {
        public string ExchangeName { get; set; }
        public int DataDelay { get; set; }
        public int AllowedInstruments { get; set; }
        public string[] UsedInstrumentsInThisSession { get; set; }
    }
}
