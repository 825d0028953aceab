/*
 * Checks the sequential GUID generator and the JSON form of FingerprintResponse. Each GUID type
 * must carry the current UTC milliseconds, cut to 48 bits, as six bytes in its own place. The
 * response must serialize with short keys, a fixed timestamp format and hex data. With nothing
 * added or removed, it must match the no-change response.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RFIDCardService.Models;
using Xunit;

namespace AccessMonitorDataManager.Models.Tests
{
    public class SyncTests
    {
        [Theory]
        [InlineData(SequentialGuidType.SequentialAsString)]
        [InlineData(SequentialGuidType.SequentialAsBinary)]
        [InlineData(SequentialGuidType.SequentialAtEnd)]
        public void SequentialGuidCarriesTheMillisecondStampWhereItsTypeSays(SequentialGuidType type)
        {
            var before = Milliseconds48();
            var guid = SequentialGuidGenerator.NewSequentialGuid(type);
            var after = Milliseconds48();

            string stamp;
            if (type == SequentialGuidType.SequentialAsString)
            {
                // For the string type, the stamp is the first twelve hex digits of the text form.
                stamp = guid.ToString("N").Substring(0, 12);
            }
            else
            {
                // The binary types read six bytes of ToByteArray: the first six, or bytes 10 to 15
                // for the at-end type.
                var offset = type == SequentialGuidType.SequentialAsBinary ? 0 : 10;
                stamp = BitConverter.ToString(guid.ToByteArray(), offset, 6).Replace("-", string.Empty);
            }

            Assert.InRange(Convert.ToInt64(stamp, 16), before, after);
            Assert.NotEqual(guid, SequentialGuidGenerator.NewSequentialGuid(type));
        }

        [Fact]
        public void FingerprintResponseSerializesInDeviceOrder()
        {
            var response = new FingerprintResponse(
                10,
                new Dictionary<int, byte[]> { { 7, new byte[] { 0x0A, 0xFF } }, { 12, new byte[] { 0x01 } } },
                new List<int> { 3, 12345 },
                new DateTime(2020, 1, 2, 3, 4, 5, 678),
                new byte[] { 0x1A, 0x2B });

            // Removed ids are padded to four digits, so 3 becomes 0003 and 12345 is left as is.
            // Added entries are written as id-hexdata, so 7 with 0A FF gives 0007-0AFF.
            Assert.Equal(
                "{\"tc\":10,\"aa\":2,\"ar\":2,\"ts\":\"20200102030405678\",\"-\":[\"0003,12345\"],"
                + "\"+\":[\"0007-0AFF,0012-01\"],\"h\":\"1A2B\"}",
                JsonConvert.SerializeObject(response));
        }

        [Fact]
        public void FingerprintResponseWithoutChangesEqualsTheNothingToSyncResponse()
        {
            var timestamp = new DateTime(2020, 1, 2);
            var hash = new byte[] { 0xAB };

            var empty = new FingerprintResponse(0, new Dictionary<int, byte[]>(), new List<int>(), timestamp, hash);

            Assert.Null(empty.Added);
            Assert.Null(empty.Removed);
            Assert.Equal(
                JsonConvert.SerializeObject(new FingerprintResponse(timestamp, hash)),
                JsonConvert.SerializeObject(empty));
        }

        private static long Milliseconds48()
        {
            // Dividing ticks by 10000 gives milliseconds, and the mask keeps the low 48 bits,
            // which fit in six bytes.
            return (DateTime.UtcNow.Ticks / 10000) & 0xFFFFFFFFFFFF;
        }
    }
}
