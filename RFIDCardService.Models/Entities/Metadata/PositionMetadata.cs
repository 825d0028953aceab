/*
 * The position name is the only annotated member: serialized, required, with its label and
 * required-field message drawn from CommonResources.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using NullGuard;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities.Metadata
{
    [DataContract]
    internal sealed class PositionMetadata
    {
        [DataMember]
        [Required(ErrorMessageResourceType = typeof(CommonResources), ErrorMessageResourceName = "FieldIsRequiredPattern")]
        [Display(Name = "Position", ResourceType = typeof(CommonResources))]
        public string PositionName { get; set; }
    }
}
