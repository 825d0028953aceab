/*
 * Entity Framework entity derived from TenantEntity that holds an employee's fingerprint data as
 * raw bytes. It also carries a required description of up to 250 characters and the period it
 * applies, from ApplyingDate until an optional DisableDate. More validation metadata is drawn from
 * FingerprintMetadata through MetadataType. Its AccessDeviceFingerprintMappings collection links
 * the fingerprint to access devices through AccessDeviceFingerprintMapping rows.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System;
using System.Diagnostics.CodeAnalysis;
using NullGuard;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// اثر انگشت سرنشین
    /// </summary>
    [MetadataType(typeof(Metadata.FingerprintMetadata))]
    public class Fingerprint : TenantEntity
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public Fingerprint()
        {
            // The collection is created here so that a new, unsaved fingerprint exposes an empty
            // set instead of null. Assigning this virtual property inside the constructor is what
            // raises CA2214, which is suppressed above.
            AccessDeviceFingerprintMappings = new HashSet<AccessDeviceFingerprintMapping>();
        }

        #region [- Properties -]

        public int Id { get; set; }

        public int EmployeeId { get; set; }

        /// <summary>
        /// تاریخ تخصیص اثر انگشت به کاربر
        /// </summary>
        public DateTime ApplyingDate { get; set; }

        /// <summary>
        /// تاریخ غیرفعالسازی اثر انگشت برای کاربر
        /// </summary>
        public DateTime? DisableDate { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public byte[] Data { get; set; }

        [Required(ErrorMessageResourceName = "FieldIsRequiredPattern", ErrorMessageResourceType = typeof(CommonResources))]
        [StringLength(250)]
        public string Description { get; set; }
        #endregion


        #region [- Navigation Properties -]

        [AllowNull]
        public virtual Employee Employee { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [AllowNull]
        public virtual ICollection<AccessDeviceFingerprintMapping> AccessDeviceFingerprintMappings { get; set; }

        #endregion
    }
}
