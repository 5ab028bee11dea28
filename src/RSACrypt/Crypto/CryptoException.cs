/*
 * An exception carrying a message and an optional inner cause, with no members beyond those of the
 * base Exception.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace RSACrypt.Crypto
{
    /// <summary>
    /// Hidden from COM clients, and, having no access modifier, internal to its assembly.
    /// </summary>
    [ComVisibleAttribute(false)]
    class CryptoException : Exception 
    { 
        #region Public methods

        public CryptoException(string message) : base(message)
        {

        }

        public CryptoException(string message, Exception innerException) : base(message, innerException)
        {

        }

        #endregion
    }
}
