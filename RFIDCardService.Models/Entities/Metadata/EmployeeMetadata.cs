using System;
using System.ComponentModel.DataAnnotations;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities.Metadata
{
    /// <summary>
    /// Labels only. No DataContract here: Json.NET reads it through MetadataType and would then
    /// serialize only marked members of Employee.
    /// </summary>
    internal sealed class EmployeeMetadata
    {
        [Display(Name = "FirstName", ResourceType = typeof(CommonResources))]
        public string FirstName { get; set; }

        [Display(Name = "LastName", ResourceType = typeof(CommonResources))]
        public string LastName { get; set; }

        [Display(Name = "PhoneNumber", ResourceType = typeof(CommonResources))]
        public string PhoneNumber { get; set; }

        [Display(Name = "Birthday", ResourceType = typeof(CommonResources))]
        public DateTime? Birthday { get; set; }
    }
}
