/*
 * Carries hardware and software versions for a controller and for lists of NFC, fingerprint and
 * RFID modules. Each member is given the same short name for DataContract and Json.NET
 * serialization.
 */
using Newtonsoft.Json;
using NullGuard;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace RFIDCardService.Models
{
    [NullGuard(ValidationFlags.OutValues)]
    public class Versions
    {
        /// <summary>
        /// "hv" and "sv" are the names on the wire for both serializers, so renaming them breaks
        /// payloads that already use them.
        /// </summary>
        [DataMember(Name = "hv")]
        [JsonProperty(PropertyName = "hv")]
        public System.Version HardwareVersion { get; set; }
        [DataMember(Name = "sv")]
        [JsonProperty(PropertyName = "sv")]
        public System.Version SoftwareVersion { get; set; }

    }

    [NullGuard(ValidationFlags.OutValues)]

    public class CommonVersions
    {
        [DataMember(Name = "controller")]
        [JsonProperty(PropertyName = "controller")]
        public Versions ControllerVersion { get; set; }

        /// <summary>
        /// The setter stays public so deserializers can assign the list.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [DataMember(Name = "nfc")]
        [JsonProperty(PropertyName = "nfc")]
        public List<Versions> NfcVersion { get; set; }
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [DataMember(Name = "fingerprint")]
        [JsonProperty(PropertyName = "fingerprint")]
        public List<Versions> FingerprintsVersion { get; set; }
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [DataMember(Name = "rfid")]
        [JsonProperty(PropertyName = "rfid")]
        public List<Versions> RfidVersion { get; set; }
    }
}
