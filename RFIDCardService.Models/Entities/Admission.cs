using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using System;
using NullGuard;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Class Admission.
    /// Implements the <see cref="RFIDCardService.Models.Entities.TenantEntity" />
    /// </summary>
    /// <seealso cref="RFIDCardService.Models.Entities.TenantEntity" />
    public class Admission : TenantEntity
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [Key]
        [Column(Order = 0)]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the employee identifier.
        /// </summary>
        /// <value>The employee identifier.</value>
        [Column(Order = 1)]
        [ForeignKey(nameof(Employee))]
        public int EmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the access device identifier.
        /// </summary>
        /// <value>The access device identifier.</value>
        [Column(Order = 2)]
        [ForeignKey(nameof(AccessDevice))]
        public int AccessDeviceId { get; set; }

        /// <summary>
        /// Gets or sets the applying date.
        /// </summary>
        /// <value>The applying date.</value>
        public DateTime ApplyingDate { get; set; }

        /// <summary>
        /// Gets or sets the disable date.
        /// </summary>
        /// <value>The disable date.</value>
        public DateTime? DisableDate { get; set; }

        /// <summary>
        /// Gets or sets the employee.
        /// </summary>
        /// <value>The employee.</value>
        [AllowNull]
        public virtual Employee Employee { get; set; }

        /// <summary>
        /// Gets or sets the access device.
        /// </summary>
        /// <value>The access device.</value>
        [AllowNull]
        public virtual AccessDevice AccessDevice { get; set; }

        /// <summary>
        /// Gets or sets the type of the AccessDevices.
        /// </summary>
        /// <value>The type of the AccessDevices.</value>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<AdmissionType> AdmissionTypes { get; set; } = new HashSet<AdmissionType>();
    }
}
