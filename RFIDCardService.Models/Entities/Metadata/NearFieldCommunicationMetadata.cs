/*
 * Data-contract annotations for an NFC entry: both dates and the numeric Data value are
 * serialized, and Data is range-checked and zero-padded for display.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities.Metadata
{
    [DataContract]
    internal class NearFieldCommunicationMetadata
    {
        [DataMember]
        public DateTime ApplyingDate { get; set; }

        [DataMember]
        public DateTime? DisableDate { get; set; }

        /// <summary>
        /// Accepts 0 to 0xFFFFFF (16,777,215), a 24-bit value; D10 pads to ten digits, so 4660
        /// shows as 0000004660, also in edit mode.
        /// </summary>
        [DataMember]
        [Range(0, 0xFFFFFF, ErrorMessageResourceType = typeof(CommonResources), ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:D10}")]
        public int Data { get; set; }
    }
}
