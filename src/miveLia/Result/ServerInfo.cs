using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Information about the server.
    /// </summary>
    [ComVisible(true)]
    public class ServerInfo
    {
        public string ServerID { get; set; }
    }
}
