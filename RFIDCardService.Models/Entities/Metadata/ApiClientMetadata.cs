/*
 * Display annotations for an API client's name, description, lock flag and expiration date, each
 * label read from CommonResources by its key.
 */
using RFIDCardService.Resources;
using System;
using System.ComponentModel.DataAnnotations;

namespace RFIDCardService.Models.Entities.Metadata
{
    internal sealed class ApiClientMetadata
    {
        [Display(Name = "Name", ResourceType = typeof(CommonResources))]
        public string Name { get; set; }

        [Display(Name = "Description", ResourceType = typeof(CommonResources))]
        public string Description { get; set; }

        /// <summary>
        /// The label key is Locked, not the property name IsLocked, so the resource entry must
        /// exist under Locked.
        /// </summary>
        [Display(Name = "Locked", ResourceType = typeof(CommonResources))]
        public bool IsLocked { get; set; }

        [Display(Name = "ExpirationDate", ResourceType = typeof(CommonResources))]
        public DateTime ExpirationDate { get; set; }
    }
}
