using RFIDCardService.Resources;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using NullGuard;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Class AccessDeviceVersion.
    /// Implements the <see cref="RFIDCardService.Models.Entities.TenantEntity" />
    /// </summary>
    /// <seealso cref="RFIDCardService.Models.Entities.TenantEntity" />
    public class AccessDeviceVersion : TenantEntity
    {
        /// <summary>
        /// Gets or sets the access device identifier.
        /// </summary>
        /// <value>The access device identifier.</value>
        public int AccessDeviceId { get; set; }

        /// <summary>
        /// Gets or sets the type of the version.
        /// </summary>
        /// <value>The type of the version.</value>
        [Range(1, 4, ErrorMessageResourceName = nameof(CommonResources.TheFieldMustBeBetweenRangePattern), ErrorMessageResourceType = typeof(CommonResources))]
        [EnumDataType(typeof(VersionType))]
        [Column(TypeName = "tinyint")]
        public VersionType VersionType { get; set; }

        /// <summary>
        /// Gets or sets the universally unique identifier.
        /// </summary>
        /// <value>The universally unique identifier.</value>
        public Guid UniversallyUniqueIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the hardware version.
        /// </summary>
        /// <value>The hardware version.</value>
        [StringLength(25)]
        [Column(TypeName = "varchar")]
        public string HardwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the software version.
        /// </summary>
        /// <value>The software version.</value>
        [StringLength(25)]
        [Column(TypeName = "varchar")]
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the access device.
        /// </summary>
        /// <value>The access device.</value>
        [AllowNull]
        public virtual AccessDevice AccessDevice { get; set; }
    }
}
