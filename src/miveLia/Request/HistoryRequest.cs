/*
 * Parameters of one history request, handed back with tick and bar results.
 */
using System.Runtime.InteropServices;

namespace miveLia.Request
{
    /// <summary>
    /// History request echoed with a result.
    /// </summary>
    [ComVisible(true)]
    public class HistoryRequest
    {
        public string Exchange { get; set; }
        public string InstrumentIdentifier { get; set; }
        /// <summary>
        /// Periodicity is a byte here, though the request methods take it as an int.
        /// </summary>
        public byte Periodicity { get; set; }
        public int Period { get; set; }
        public int Max { get; set; }
        public long From { get; set; }
        public long To { get; set; }
    }
}
