/*
 * Attribute-only class that gives the last overwrite time a localized display label, looked up in
 * CommonResources under the key LastOverwriteTime.
 */
using System;
using System.ComponentModel.DataAnnotations;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities.Metadata
{
    internal sealed class AccessDeviceStateMetadata
    {
        [Display(Name = "LastOverwriteTime", ResourceType = typeof(CommonResources))]
        public DateTime LastOverwriteTime { get; set; }
    }
}
