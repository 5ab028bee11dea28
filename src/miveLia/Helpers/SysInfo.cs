/*
 * Builds two machine-bound IDs by SHA-256 hashing a label plus environment values joined with '|',
 * each returned as 64 uppercase hex characters.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace miveLia.Helpers
{
    /// <summary>
    /// Two different IDs, each stable on one machine.
    /// </summary>
    public static class SysInfo
    {
        public static string GetApplicaitonID()
        {
            return Hash("APP", Environment.MachineName, Environment.ProcessorCount.ToString(), RuntimeInformation.OSDescription, Environment.UserName);
        }

        public static string GetBackCompatibleAppID()
        {
            // Uses only the machine name and processor count, so it stays the same when the user
            // or OS description changes, unlike GetApplicaitonID.
            return Hash("COMPAT", Environment.MachineName, Environment.ProcessorCount.ToString());
        }

        private static string Hash(params string[] parts)
        {
            using (var sha = SHA256.Create())
            {
                var bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join("|", parts)));
                return BitConverter.ToString(bytes).Replace("-", "");
            }
        }
    }
}
