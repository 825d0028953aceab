namespace RFIDCardService.Models.Entities
{
    using Microsoft.AspNet.Identity.EntityFramework;
    using NullGuard;

    /// <summary>
    /// Class ApplicationUserRole.
    /// Implements the <see cref="Microsoft.AspNet.Identity.EntityFramework.IdentityUserRole" />
    /// </summary>
    /// <seealso cref="Microsoft.AspNet.Identity.EntityFramework.IdentityUserRole" />
    public class ApplicationUserRole : IdentityUserRole
    {
        /// <summary>
        /// Gets or sets the tenant identifier.
        /// </summary>
        /// <value>The tenant identifier.</value>
        public short TenantId { get; set; }

        /// <summary>
        /// Gets or sets the tenant.
        /// </summary>
        /// <value>The tenant.</value>
        [AllowNull]
        public virtual Tenant Tenant { get; set; }
    }
}
