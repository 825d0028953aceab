using RFIDCardService.Resources;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Class Tenant.
    /// </summary>
    public class Tenant
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public short Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [Required(ErrorMessageResourceName = nameof(CommonResources.FieldIsRequiredPattern), ErrorMessageResourceType = typeof(CommonResources))]
        [StringLength(25, ErrorMessageResourceName = nameof(CommonResources.RequirmentsOfFieldLengthErrorMessage), ErrorMessageResourceType = typeof(CommonResources), MinimumLength = 2)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the user tenants.
        /// </summary>
        /// <value>The user tenants.</value>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<UserTenant> UserTenants { get; set; } = new HashSet<UserTenant>();

        /// <summary>
        /// Gets or sets the user roles.
        /// </summary>
        /// <value>The user roles.</value>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<ApplicationUserRole> UserRoles { get; set; } = new HashSet<ApplicationUserRole>();
    }
}
