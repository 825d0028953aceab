/*
 * Display annotations for the record that ties an employee to an RFID card, with labels read from
 * CommonResources.
 */
using System;
using System.ComponentModel.DataAnnotations;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities.Metadata
{
    internal class EmployeeRFIDCardMetadata
    {
        [Display(Name = "ApplyingDate", ResourceType = typeof(CommonResources))]
        public DateTime ApplyingDate { get; set; }

        /// <summary>
        /// Nullable, so a card assignment can exist with no disable date set, unlike the
        /// required-by-type ApplyingDate.
        /// </summary>
        [Display(Name = "DisableDate", ResourceType = typeof(CommonResources))]
        public DateTime? DisableDate { get; set; }

        [Display(Name = "Employee", ResourceType = typeof(CommonResources))]
        public virtual Employee Employee { get; set; }

        public virtual RFIDCard RFIDCard { get; set; }
    }
}
