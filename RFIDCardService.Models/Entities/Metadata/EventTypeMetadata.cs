/*
 * Marks only the event description for data-contract serialization, leaving the Id out.
 */
using System.Runtime.Serialization;

namespace RFIDCardService.Models.Entities.Metadata
{
    [DataContract]
    internal sealed class EventTypeMetadata
    {
        public int Id { get; set; }

        [DataMember]
        public string EventDescription { get; set; }
    }
}
