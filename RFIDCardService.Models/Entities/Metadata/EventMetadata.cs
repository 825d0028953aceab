/*
 * Annotates event fields with localized labels and marks the subset that data-contract
 * serialization carries: the event time, employee, access device and not-accepted data. The other
 * members get display labels only.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using RFIDCardService.Models.Entities;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities.Metadata
{
    /// <summary>
    /// With DataContract on the class, the data-contract serializer writes only members marked
    /// DataMember, so delay time, access result, access data type, side type and the delay flag
    /// stay out of serialized output.
    /// </summary>
    [DataContract]
    internal sealed class EventMetadata
    {
        [Display(Name = "EventDateTime", ResourceType = typeof(CommonResources))]
        [DataMember]
        public DateTime EventDateTime { get; set; }

        [Display(Name = "EventDelayTime", ResourceType = typeof(CommonResources))]
        public int EventDelayTime { get; set; }

        /// <summary>
        /// Serialized as a full Employee object, so whatever that type exposes to the serializer
        /// travels with each event.
        /// </summary>
        [Display(Name = "Employee", ResourceType = typeof(CommonResources))]
        [DataMember]
        public Employee Employee { get; set; }

        [DataMember]
        public AccessDevice AccessDevice { get; set; }

        [Display(Name = "AccessGranted", ResourceType = typeof(CommonResources))]
        public bool AccessGranted { get; set; }

        [Display(Name = "DataForAccess", ResourceType = typeof(CommonResources))]
        public DataTypeForAccess DataTypeForAccess { get; set; }

        [Display(Name = "SideType", ResourceType = typeof(CommonResources))]
        public SideType SideType { get; set; }

        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:D10}")]
        [DataMember]
        public string NotAcceptedData { get; set; }

        [Display(Name = "IsDelayTimeWrong", ResourceType = typeof(CommonResources))]
        public bool IsDelayTimeWrong { get; set; }
    }
}
