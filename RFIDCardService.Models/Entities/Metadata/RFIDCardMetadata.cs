using System.ComponentModel.DataAnnotations;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities.Metadata
{
    /// <summary>
    /// Label and display format only; the range and digits rules stay on RFIDCard itself. D10 pads
    /// to ten digits, so 255 shows as 0000000255.
    /// </summary>
    internal sealed class RFIDCardMetadata
    {
        [Display(Name = "CardNumber", ResourceType = typeof(CommonResources))]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:D10}")]
        public int CardNumber { get; set; }
    }
}
