/*
 * Stores an NFC credential assigned to an employee, with the date it was applied and an optional
 * disable date.
 */
using RFIDCardService.Models.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using NullGuard;

namespace RFIDCardService.Models.Entities
{
    [MetadataType(typeof(NearFieldCommunicationMetadata))]
    public class NearFieldCommunication : TenantEntity
    {
        /// <summary>
        /// The key is composite, Id then Data. The database generates Id, while the caller must
        /// supply Data, so the same Data can appear in rows with different Ids.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        public int EmployeeId { get; set; }

        public DateTime ApplyingDate { get; set; }

        public DateTime? DisableDate { get; set; }

        [Key]
        [Column(Order = 1)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Data { get; set; }

        [AllowNull]
        public virtual Employee Employee { get; set; }
    }
}
