using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Class that extends the AccessDeviceFingerprintMapping class with three additional properties. 
    /// </summary>
    [DataContract]
    public class ExtendedFingerprintMapping
    {
        /// <summary>
        /// Leaves every field at its default, including a null Data, so members can be filled in
        /// afterwards, as deserialization does.
        /// </summary>
        public ExtendedFingerprintMapping()
        {
        }

        /// <summary>
        /// Copies only the six mapping fields. Data and FingerprintDisableDate stay null and
        /// EmployeeEnabled stays false until the caller sets them. A null argument fails before any
        /// field is set.
        /// </summary>
        public ExtendedFingerprintMapping(AccessDeviceFingerprintMapping accessDeviceFingerprintMapping)
        {
            Id = accessDeviceFingerprintMapping.Id;
            DateOfChange = accessDeviceFingerprintMapping.DateOfChange;
            AccessDeviceId = accessDeviceFingerprintMapping.AccessDeviceId;
            FingerprintId = accessDeviceFingerprintMapping.FingerprintId;
            HardwareIndex = accessDeviceFingerprintMapping.HardwareIndex;
            IsDeleted = accessDeviceFingerprintMapping.IsDeleted;
        }

        /// <summary>
        /// The Id of the AccessDeviceFingerprintMapping instance.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// The Id of AccessDevice instance that has a related fingerprint in the hardware.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int AccessDeviceId { get; set; }

        /// <summary>
        /// The id of the fingerprint contained in the AccessDevice instance.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int FingerprintId { get; set; }

        /// <summary>
        /// The index in which a Fingerprint instance is stored in the hardware.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int HardwareIndex { get; set; }

        /// <summary>
        /// Represents if the fingerprint has been deleted from the AccessDevice instance.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// The moment the fingerprint was associated to the AccessDevice instance.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public DateTime DateOfChange { get; set; }

        /// <summary>
        /// The fingerprint data.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        [JsonProperty]
        [DataMember]
        public byte[] Data { get; set; }

        /// <summary>
        /// Date when a Fingerprint instance will be automatically disabled.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public DateTime? FingerprintDisableDate { get; set; }

        /// <summary>
        /// Boolean that represents if the employee is enabled.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public bool EmployeeEnabled { get; set; }
    }
}
