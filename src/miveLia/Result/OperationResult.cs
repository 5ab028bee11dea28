using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Outcome of an operation.
    /// </summary>
    [ComVisible(true)]
    public class OperationResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
