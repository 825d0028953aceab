/*
 * Protect and Unprotect are inverses: UTF-8 text is encrypted for the current Windows user and
 * carried as Base64, so only the same user, with the same Constants.Key as entropy, can read it
 * back.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using AccessMonitorDataManager.Models;

namespace AccessMonitorDataManager.Infrastructure.Extensions
{
    /// <summary>
    /// Protects stored text with DPAPI for the current user, Constants.Key being the entropy, and
    /// reads the text of a SecureString.
    /// </summary>
    public static class SecurityExtensions
    {
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes(Constants.Key);

        public static string Protect(this string text)
        {
            var protectedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), Entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(protectedBytes);
        }

        public static string Unprotect(this string protectedText)
        {
            // Text that is not Base64 throws FormatException, and data protected by another user
            // or with other entropy throws CryptographicException.
            var bytes = ProtectedData.Unprotect(Convert.FromBase64String(protectedText), Entropy, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(bytes);
        }

        public static string GetInsecureString(this SecureString secureString)
        {
            IntPtr pointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
            try
            {
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                // The unmanaged buffer is zeroed and freed even when reading it throws.
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
