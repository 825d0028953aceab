/*
 * Defines the persisted record for an access device owned by a tenant, used with Entity Framework
 * and data-annotation validation. Scalar properties hold the device's identifier, two current
 * passwords and two optional replacement passwords, storage capacities and flags. Virtual
 * navigation collections link the device to its events, states, admissions, fingerprint mappings,
 * versions and employees. The constructor gives four of those collections empty sets, so a new
 * device can be filled in before it is saved.
 */
using RFIDCardService.Models.Entities.Metadata;
using RFIDCardService.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using NullGuard;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// The MetadataType attribute makes AccessDeviceMetadata an extra source of validation and
    /// display attributes for these properties.
    /// </summary>
    [MetadataType(typeof(AccessDeviceMetadata))]
    public class AccessDevice : TenantEntity
    {
        /// <summary>
        /// The collections are virtual, so assigning them here goes through any override; the
        /// suppression accepts that. AccessDeviceVersions, Employees and ApiClient are not set here
        /// and stay null until assigned or loaded.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public AccessDevice()
        {
            Events = new HashSet<Event>();
            AccessDeviceStates = new HashSet<AccessDeviceState>();
            AccessDeviceFingerprintMappings = new HashSet<AccessDeviceFingerprintMapping>();
            Admissions = new HashSet<Admission>();
        }

        public int Id { get; set; }

        /// <summary>
        /// [AllowNull] exempts the property from NullGuard's null checks. Name is optional and is
        /// limited to 25 characters.
        /// </summary>
        [AllowNull]
        [StringLength(25)]
        public string Name { get; set; }

        /// <summary>
        /// The value is required, is stored as nvarchar with at most 30 characters, and has a
        /// unique index. A second device with the same value fails when the database saves it.
        /// </summary>
        [Required(ErrorMessageResourceName = "FieldIsRequiredPattern",
            ErrorMessageResourceType = typeof(CommonResources))]
        [StringLength(30)]
        [Column(TypeName = "nvarchar")]
        [Index(IsUnique = true)]
        public string UniversallyUniqueIdentifier { get; set; }

        public Guid ApiClientId { get; set; }

        public short? RtcBatteryLevel { get; set; }

        public DateTime? LastUpdateTime { get; set; }

        public DateTime RegistrationDate { get; set; }

        /// <summary>
        /// The range is inclusive from 0 to Constants.MaxPassValue, so negative values fail
        /// validation.
        /// </summary>
        [Range(0d, Constants.MaxPassValue, ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern", ErrorMessageResourceType = typeof(CommonResources))]
        public short GeneralPassword { get; set; }

        [Range(0d, Constants.MaxPassValue, ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern", ErrorMessageResourceType = typeof(CommonResources))]
        public short ConfigurationPassword { get; set; }

        /// <summary>
        /// For the nullable replacement passwords, null passes Range validation and only set values
        /// are checked.
        /// </summary>
        [Range(0d, Constants.MaxPassValue, ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern", ErrorMessageResourceType = typeof(CommonResources))]
        public short? NewGeneralPassword { get; set; }

        [Range(0d, Constants.MaxPassValue, ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern", ErrorMessageResourceType = typeof(CommonResources))]
        public short? NewConfigurationPassword { get; set; }

        /// <summary>
        /// The range runs from 0 to short.MaxValue (32767), so on these short fields validation
        /// only rejects negative values.
        /// </summary>
        [Range(0, short.MaxValue, ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern", ErrorMessageResourceType = typeof(CommonResources))]
        public short RfidCapacity { get; set; }

        [Range(0, short.MaxValue, ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern", ErrorMessageResourceType = typeof(CommonResources))]
        public short NfcCapacity { get; set; }

        [Range(0, short.MaxValue, ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern", ErrorMessageResourceType = typeof(CommonResources))]
        public short FingerprintCapacity { get; set; }

        public bool IsNotificationEnabled { get; set; }

        public bool IsSideInverted { get; set; }

        public bool HasReceivedAuthenticationData { get; set; }

        /// <summary>
        /// These navigation properties allow null. The virtual modifier lets Entity Framework
        /// supply them through lazy-loading proxies.
        /// </summary>
        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<AccessDeviceVersion> AccessDeviceVersions { get; set; }

        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<Event> Events { get; set; }
        
        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<AccessDeviceState> AccessDeviceStates { get; set; }

        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<Admission> Admissions { get; set; }
        
        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<AccessDeviceFingerprintMapping> AccessDeviceFingerprintMappings { get; set; }

        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<Employee> Employees { get; set; }

        [AllowNull]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ApiClient ApiClient { get; set; }
    }
}
