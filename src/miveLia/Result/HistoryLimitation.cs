/*
 * History limits nested in LimitationInfo: a flag per allowed bar size and three maximum counts.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// History limits of the account.
    /// </summary>
    [ComVisible(true)]
    public class HistoryLimitation
    {
        public bool WeekEnabled { get; set; }
        public bool MonthEnabled { get; set; }
        public bool DayEnabled { get; set; }
        public bool TickEnabled { get; set; }
        /// <summary>
        /// Three separate caps, MaxEOD, MaxIntraday and MaxTicks, one per class of history.
        /// </summary>
        public int MaxEOD { get; set; }
        public int MaxIntraday { get; set; }
        public int MaxTicks { get; set; }
        /// <summary>
        /// Hour flags exist only for 1, 2, 3, 4, 6, 8 and 12 hours; other hour lengths have no
        /// flag.
        /// </summary>
        public bool Hour_12Enabled { get; set; }
        public bool Hour_1Enabled { get; set; }
        public bool Hour_2Enabled { get; set; }
        public bool Hour_3Enabled { get; set; }
        public bool Hour_4Enabled { get; set; }
        public bool Hour_6Enabled { get; set; }
        public bool Hour_8Enabled { get; set; }
        /// <summary>
        /// Minute flags cover only 1, 2, 3, 4, 5, 6, 10, 12, 15, 20 and 30 minutes.
        /// </summary>
        public bool Minute_1Enabled { get; set; }
        public bool Minute_2Enabled { get; set; }
        public bool Minute_3Enabled { get; set; }
        public bool Minute_4Enabled { get; set; }
        public bool Minute_5Enabled { get; set; }
        public bool Minute_6Enabled { get; set; }
        public bool Minute_10Enabled { get; set; }
        public bool Minute_12Enabled { get; set; }
        public bool Minute_15Enabled { get; set; }
        public bool Minute_20Enabled { get; set; }
        public bool Minute_30Enabled { get; set; }
    }
}
