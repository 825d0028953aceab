using System;
using System.Security.Cryptography;

namespace RFIDCardService.Models
{
    public static class SequentialGuidGenerator
    {
        /// <summary>
        /// One shared instance supplies the ten random bytes of every GUID.
        /// </summary>
        private static readonly RNGCryptoServiceProvider RandomGenerator = new RNGCryptoServiceProvider();

        /// <summary>
        /// Generate Sequential Guid on SQL style.
        /// </summary>        
        public static Guid NewSequentialGuid(SequentialGuidType guidType = SequentialGuidType.SequentialAtEnd)
        {
            var randomBytes = new byte[10];
            RandomGenerator.GetBytes(randomBytes);

            // UTC time in milliseconds (10,000 ticks each), which never moves back with the local
            // clock. The bytes are reversed on little-endian machines so the most significant
            // byte comes first.
            var timestampBytes = BitConverter.GetBytes(DateTime.UtcNow.Ticks / 10000);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(timestampBytes);
            }

            var guidBytes = new byte[16];

            switch (guidType)
            {
                case SequentialGuidType.SequentialAsString:
                case SequentialGuidType.SequentialAsBinary:

                    // Skips the two highest of the eight bytes, keeping the low 48 bits, and puts
                    // them at the front.
                    Buffer.BlockCopy(timestampBytes, 2, guidBytes, 0, 6);
                    Buffer.BlockCopy(randomBytes, 0, guidBytes, 6, 10);

                    // If formatting as a string, we have to reverse the order
                    // of the Data1 and Data2 blocks on little-endian systems.
                    if (guidType == SequentialGuidType.SequentialAsString && BitConverter.IsLittleEndian)
                    {
                        // The Guid constructor reads these groups as little-endian numbers.
                        // Reversing them keeps the timestamp bytes in order in ToString output.
                        Array.Reverse(guidBytes, 0, 4);
                        Array.Reverse(guidBytes, 4, 2);
                    }
                    break;

                // Timestamp goes in the last six bytes, which SQL Server compares first when
                // ordering uniqueidentifier values.
                case SequentialGuidType.SequentialAtEnd:

                    Buffer.BlockCopy(randomBytes, 0, guidBytes, 0, 10);
                    Buffer.BlockCopy(timestampBytes, 2, guidBytes, 10, 6);
                    break;
            }

            return new Guid(guidBytes);
        }
    }
}
