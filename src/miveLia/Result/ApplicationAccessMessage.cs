/*
 * Carries an application's licence state and stream API endpoint and key to
 * OnApplicationAccessResult.
 */
using System.Runtime.InteropServices;

namespace miveLia.Result
{
    /// <summary>
    /// Licence details of an application.
    /// </summary>
    [ComVisible(true)]
    public class ApplicationAccessMessage
    {
        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public string PhoneNumber { get; set; }
        public bool Premium { get; set; }
        public bool Activated { get; set; }
        public string StreamAPIEndpoint { get; set; }
        public string StreamAPIKey { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// Stored as a long, the type ToUnixTime returns; that method yields 0 for a null
        /// DateTime?.
        /// </summary>
        public long LicenseExpirationDate { get; set; }
        public string ErrorMessage { get; set; }
    }
}
