/*
 * Fingerprint annotations: dates, raw template data and description are serialized data members
 * with localized labels, while Id and EmployeeId are left out of serialization.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities.Metadata
{
    [DataContract]
    internal sealed class FingerprintMetadata
    {
        public int Id { get; set; }

        public int EmployeeId { get; set; }

        [DataMember]
        [Display(Name = "ApplyingDate", ResourceType = typeof(CommonResources))]
        public DateTime ApplyingDate { get; set; }

        [DataMember]
        [Display(Name = "DisableDate", ResourceType = typeof(CommonResources))]
        public DateTime? DisableDate { get; set; }

        /// <summary>
        /// Validation fails when Data is null, reporting the FieldIsRequiredPattern message, or
        /// when the array holds more than 556 bytes; an array of exactly 556 bytes passes.
        /// </summary>
        [DataMember]
        [Required(ErrorMessageResourceType = typeof(CommonResources), ErrorMessageResourceName = "FieldIsRequiredPattern")]
        [MaxLength(556)]
        public Byte[] Data { get; set; }

        [DataMember]
        [Display(Name = "Description", ResourceType = typeof(CommonResources))]
        public string Description { get; set; }
    }
}
