using NullGuard;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Class TenantEntity.
    /// </summary>
    [TenantAware(nameof(TenantId))]
    public class TenantEntity
    {
        /// <summary>
        /// Gets the tenant identifier.
        /// </summary>
        /// <value>The tenant identifier.</value>
        public short TenantId { get; private set; }

        /// <summary>
        /// Gets or sets the tenant.
        /// </summary>
        /// <value>The tenant.</value>
        [AllowNull]
        public Tenant Tenant { get; set; }
    }
}
