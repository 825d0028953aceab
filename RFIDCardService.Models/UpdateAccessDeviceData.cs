/*
 * Describes a device state update. Each entry pairs a data type with a device state, and the list
 * adds the device identifier and an optional RTC battery level. IsValid checks that the entries
 * cover the data types exactly.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using NullGuard;

namespace RFIDCardService.Models
{
    public class UpdateAccessDeviceData
    {
        public UpdateAccessDeviceData(DataTypeForAccess dataTypeForAccess, AccessDeviceStateType accessDeviceStateType)
        {
            DataTypeForAccess = dataTypeForAccess;
            AccessDeviceStateType = accessDeviceStateType;
        }

        public DataTypeForAccess DataTypeForAccess { get; private set; }

        public AccessDeviceStateType AccessDeviceStateType { get; private set; }
    }

    public class UpdateAccessDeviceDataList : List<UpdateAccessDeviceData>
    {
        public UpdateAccessDeviceDataList(string universallyUniqueIdentifier, [AllowNull] ushort? rtcBatteryLevel)
        {
            UniversallyUniqueIdentifier = universallyUniqueIdentifier;
            RtcBatteryLevel = rtcBatteryLevel;
        }

        public string UniversallyUniqueIdentifier { get; set; }

        public ushort? RtcBatteryLevel { get;}

        /// <summary>
        /// Sorts the entries' types and all enum values in descending order and compares them in
        /// sequence. The result is true only when each enum value appears exactly once, so a
        /// missing type or one listed twice gives false. Device states are not checked.
        /// </summary>
        public bool IsValid()
        {
            IOrderedEnumerable<DataTypeForAccess> dataTypeForAccesses = this
                .Select(c => c.DataTypeForAccess)
                .OrderByDescending(c => c);

            List<DataTypeForAccess> dataTypeForAccessReal = Enum.GetValues(typeof(DataTypeForAccess))
                .Cast<DataTypeForAccess>()
                .OrderByDescending(c => c)
                .ToList();

            return dataTypeForAccesses.SequenceEqual(dataTypeForAccessReal);
        }
    }
}
