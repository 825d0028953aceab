/*
 * Defines a tenant's RFID card by its numeric card number and links it to employees through
 * EmployeeRFIDCards. Because of [DataContract], only members marked [DataMember] are serialized,
 * and Json.NET follows the same opt-in rule. Of the members declared here, only CardNumber is
 * marked. CardNumberD10 is a zero-padded text form of the number and is not stored.
 */
using RFIDCardService.Models.Entities.Metadata;
using RFIDCardService.Resources;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// RFID Card assigned to an Employee in the structure.
    /// </summary>
    [MetadataType(typeof(RFIDCardMetadata))]
    [DataContract]
    public class RFIDCard : TenantEntity
    {
        /// <summary>
        /// The constructor starts EmployeeRFIDCards as an empty set, so assignments can be added
        /// before the card is saved.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public RFIDCard()
        {
            EmployeeRFIDCards = new HashSet<EmployeeRFIDCard>();
        }

        public int Id { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// CardNumber must be in the range 0–0xFFFFFF (16777215, 24 bits). The digits-only pattern
        /// is checked against the number's text, so a negative value also fails because of its
        /// minus sign.
        /// </summary>
        [Range(0, 0xFFFFFF, ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern",
            ErrorMessageResourceType = typeof(CommonResources))]
        [RegularExpression("^\\d+$", ErrorMessageResourceName = "TheFieldMustConsistOfDigits",
            ErrorMessageResourceType = typeof(CommonResources))]
        [DataMember]
        [JsonProperty]
        public int CardNumber { get; set; }

        /// <summary>
        /// The "D10" format pads the number to ten digits, so 12345 becomes "0000012345". Values in
        /// range have at most eight digits, so at least two leading zeros always appear.
        /// </summary>
        [NotMapped]
        public string CardNumberD10
        {
            get
            {
                return CardNumber.ToString("D10");
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<EmployeeRFIDCard> EmployeeRFIDCards { get; set; }
    }
}
