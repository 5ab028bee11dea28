/*
 * Account-wide call and bandwidth allowances per hour and per month, with an enabled flag, an
 * expiration time as a long and nested history limits.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// General limits of the account.
    /// </summary>
    [ComVisible(true)]
    public class LimitationInfo
    {
        public long AllowedBandwidthPerHour { get; set; }
        public long AllowedCallsPerHour { get; set; }
        public long AllowedBandwidthPerMonth { get; set; }
        public long AllowedCallsPerMonth { get; set; }
        public bool Enabled { get; set; }
        public long ExpirationDate { get; set; }
        public HistoryLimitation HistoryLimitation { get; set; }
    }
}
