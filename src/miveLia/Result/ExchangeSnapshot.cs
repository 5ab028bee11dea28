using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Snapshot bars of an exchange for one time.
    /// </summary>
    [ComVisible(true)]
    public class ExchangeSnapshot
    {
        public long LastTradeTime { get; set; }
        public SnapshotItem[] SnapshotItems { get; set; }
    }
}
