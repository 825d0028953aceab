/*
 * Entity Framework join entity derived from TenantEntity and stored in the
 * AccessDeviceFingerprintMappings table. It pairs an access device with a fingerprint and records
 * a HardwareIndex, a deleted flag and a change time.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using NullGuard;

namespace RFIDCardService.Models.Entities
{
    [Table("AccessDeviceFingerprintMappings")]
    public class AccessDeviceFingerprintMapping : TenantEntity
    {
        public int Id { get; set; }

        public int AccessDeviceId { get; set; }

        public int FingerprintId { get; set; }

        public int HardwareIndex { get; set; }

        public bool IsDeleted { get; set; }

        public DateTime DateOfChange { get; set; }

        [AllowNull]
        public virtual AccessDevice AccessDevice { get; set; }

        [AllowNull]
        public virtual Fingerprint Fingerprint { get; set; }
    }
}
