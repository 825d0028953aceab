/*
 * Gives AccessDevice's properties localized labels: each Display attribute reads the
 * CommonResources property named by Name, so the label follows the current UI culture. A renamed
 * resource key has to be renamed here too.
 */
using System;
using System.ComponentModel.DataAnnotations;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities.Metadata
{
    /// <summary>
    /// Labels only; the validation rules stay on AccessDevice itself.
    /// </summary>
    internal sealed class AccessDeviceMetadata
    {
        [Display(Name = "Name", ResourceType = typeof(CommonResources))]
        public string Name { get; set; }

        [Display(Name = "UniversallyUniqueIdentifier", ResourceType = typeof(CommonResources))]
        public string UniversallyUniqueIdentifier { get; set; }

        [Display(Name = "RegistrationDate", ResourceType = typeof(CommonResources))]
        public DateTime RegistrationDate { get; set; }

        [Display(Name = "LastUpdateTime", ResourceType = typeof(CommonResources))]
        public DateTime? LastUpdateTime { get; set; }
    }
}
