using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Account permission for one function.
    /// </summary>
    [ComVisible(true)]
    public class FunctionPermissions
    {
        public string FunctionName { get; set; }
        public bool IsEnabled { get; set; }
    }
}
