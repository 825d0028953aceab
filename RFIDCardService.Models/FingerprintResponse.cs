/*
 * Builds the data-contract payload for fingerprint changes: a total count, counts of active and
 * removed entries, a timestamp, the added entries and removed indexes as comma-joined strings, and
 * a hex hash. The short member names and Order values fix the serialized layout. The second
 * constructor produces an empty payload holding only the timestamp and hash.
 */
using NullGuard;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace RFIDCardService.Models
{
    [DataContract]
    public class FingerprintResponse
    {
        /// <summary>
        /// Serialized last (Order 7) under the name "h".
        /// </summary>
        [DataMember(Name = "h", Order = 7)]
        public string Hash { get; set;  } = string.Empty;       

        public FingerprintResponse(
            int totalCount, 
            Dictionary<int, byte[]> fingerprints, 
            List<int> disableHardwareIndexes, 
            DateTime timestamp,
            byte[] hash)
        {

            // BitConverter.ToString gives uppercase hex pairs joined by dashes, and removing the
            // dashes turns {0x0A, 0xFF} into "0AFF".
            Hash = BitConverter.ToString(hash).Replace("-", string.Empty);
            TotalCount = totalCount;
            Timestamp = timestamp.ToString(Constants.DateTimeFormatFingerprints, CultureInfo.InvariantCulture);

            if (fingerprints.Count != 0)
            {
                var addedFingerprints = fingerprints
                    .Select(CombineFingerprintKeyValue);
                // All entries go into one comma-joined string inside a one-element list, so {3:
                // {0x1A, 0x2B}, 12: {0xFF}} becomes "0003-1A2B,0012-FF". With no entries, Added
                // stays null.
                Added = new List<string> { string.Join(",", addedFingerprints) };
            }

            // Counts the entries passed in here, independent of totalCount.
            AmountOfActive = fingerprints.Count;
            AmountOfRemoved = disableHardwareIndexes.Count;

            if (disableHardwareIndexes.Count != 0)
            {
                // D4 pads to at least four digits, so [5, 42] becomes "0005,0042". Indexes above
                // 9999 print all their digits.
                IEnumerable<string> removedFingerprints = disableHardwareIndexes.Select(c => c.ToString("D4"));
                var removedFingerprintsString = string.Join(",", removedFingerprints);
                
                Removed = new List<string> {removedFingerprintsString};
            }
        }

        /// <summary>
        /// Removed and Added stay null here.
        /// </summary>
        public FingerprintResponse(        
           DateTime timestamp,
           byte[] hash)
        {

            Hash = BitConverter.ToString(hash).Replace("-", string.Empty);
            TotalCount = 0;            
            AmountOfActive = 0;
            AmountOfRemoved = 0;
            Timestamp = timestamp.ToString(Constants.DateTimeFormatFingerprints, CultureInfo.InvariantCulture);
        }

        [DataMember(Name = "tc", Order = 1)]
        public int TotalCount { get;}
        [DataMember(Name = "aa", Order = 2)]
        public int AmountOfActive { get; }
        [DataMember(Name = "ar", Order = 3)]
        public int AmountOfRemoved { get; }
        [DataMember(Name = "ts", Order = 4)]
        public string Timestamp { get; }
        [DataMember(Name = "-", Order = 5)]
        [AllowNull]
        public List<string> Removed { get; }
        [DataMember(Name = "+", Order = 6)]
        [AllowNull]
        public List<string> Added { get; }

        /// <summary>
        /// Joins the zero-padded key and the uppercase hex of its bytes with a dash.
        /// </summary>
        private static string CombineFingerprintKeyValue(KeyValuePair<int, byte[]> pair)
        {
            var hardwareIndex = pair.Key.ToString("D4");
            var value = GetHexStringFromBytes(pair.Value);
            return $"{hardwareIndex}-{value}";

        }

        private static string GetHexStringFromBytes(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }
    }
}
