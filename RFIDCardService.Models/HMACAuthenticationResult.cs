/*
 * Result of an HMAC check: whether it passed and, when a tenant is known, that tenant's id.
 */
using System;

namespace RFIDCardService.Models
{
    public class HMACAuthenticationResult
    {
        public HMACAuthenticationResult(bool isValid)
        {
            this.IsValid = isValid;
        }

        /// <summary>
        /// A tenant id of zero is rejected. Zero therefore marks results from the one-argument
        /// constructor, where TenantId keeps its default.
        /// </summary>
        public HMACAuthenticationResult(bool isValid, short tenantId)
        {
            if (tenantId == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(tenantId));
            }

            this.IsValid = isValid;
            this.TenantId = tenantId;
        }

        public bool IsValid { get; }
        public short TenantId { get; }
    }
}
