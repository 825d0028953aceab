/*
 * Per-data-type capacities for RFID, NFC and fingerprint, each from 0 to 65535.
 */
using NullGuard;

namespace RFIDCardService.Models
{
    public struct Capacity
    {
        public ushort RfidCapacity { get; set; }
        public ushort NfcCapacity { get; set; }
        public ushort FingerprintCapacity { get; set; }
    }
}
