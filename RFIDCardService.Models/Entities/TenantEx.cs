/*
 * Reads the current tenant id from the claims identity on the current thread's principal. It takes
 * the first claim named TenantId and parses it as a short.
 */
using System;
using System.Security.Claims;
using System.Threading;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Class TenantEx.
    /// </summary>
    public static class TenantEx
    {
        /// <summary>
        /// Gets the tenant identifier.
        /// </summary>
        /// <returns>System.Int16.</returns>
        /// <exception cref="System.InvalidOperationException">
        /// claim
        /// or
        /// identity
        /// </exception>
        public static short GetTenantId()
        {
            short result;
            // Any other identity type fails with the message "identity"; a claims identity that
            // lacks the claim fails with "claim".
            if (Thread.CurrentPrincipal.Identity is ClaimsIdentity claims)
            {
                var tenantClaim = claims.FindFirst("TenantId");
                if (tenantClaim == null)
                    throw new InvalidOperationException("claim");
                // short.Parse throws for a value that is not numeric or falls outside
                // -32768..32767, such as 40000.
                result = short.Parse(tenantClaim.Value);
            }
            else
            {
                throw new InvalidOperationException("identity");
            }

            return result;
        }
    }
}
