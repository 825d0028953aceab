/*
 * Records one typed state of an access device for a tenant. Each row points to its device through
 * AccessDeviceId and the AccessDevice navigation, and stores the last overwrite time.
 */
using RFIDCardService.Models.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using NullGuard;

namespace RFIDCardService.Models.Entities
{
    [MetadataType(typeof(AccessDeviceStateMetadata))]
    public class AccessDeviceState : TenantEntity
    {
        public int Id { get; set; }

        public int AccessDeviceId { get; set; }

        public DateTime LastOverwriteTime { get; set; }

        /// <summary>
        /// The enum is stored as tinyint with a non-unique index, so its values must fit in 0–255.
        /// </summary>
        [Index]
        [Column(TypeName = "tinyint")]
        public DataTypeForAccess DataTypeForAccess { get; set; }

        public AccessDeviceStateType AccessDeviceStateType { get; set; }

        [AllowNull]
        public virtual AccessDevice AccessDevice { get; set; }
    }
}
