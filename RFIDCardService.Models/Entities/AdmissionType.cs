/*
 * Entity derived from TenantEntity that attaches a DataTypeForAccess value to an Admission for the
 * period from ApplyingDate to DisabledDate.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using NullGuard;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities
{
    public class AdmissionType : TenantEntity
    {
        [Key]
        [Column(Order = 0)]
        public int Id { get; set; }

        [ForeignKey("Admission")]
        [Column(Order = 1)]
        public int AdmissionId { get; set; }

        /// <summary>
        /// The value is stored as an indexed tinyint column, and validation accepts only values 1
        /// to 4, with the error text taken from CommonResources.
        /// </summary>
        [EnumDataType(typeof(DataTypeForAccess))]
        [Range(1, 4, ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern", ErrorMessageResourceType = typeof(CommonResources))]
        [Column(TypeName = "tinyint")]
        [Index]
        public DataTypeForAccess DataTypeForAccess { get; set; }

        public DateTime ApplyingDate { get; set; }
        /// <summary>
        /// Nullable, so null means that no disabling date is recorded.
        /// </summary>
        public DateTime? DisabledDate { get; set; }


        [AllowNull]
        public virtual Admission Admission { get; set; }
    }
}
