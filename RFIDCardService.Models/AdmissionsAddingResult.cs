/*
 * Records, for one employee, whether an admission may be added for each access data type (RFID,
 * NFC, fingerprint). SetResult sets one flag per call and returns the same instance, so calls can
 * be chained.
 */
using RFIDCardService.Models.Admission;
using RFIDCardService.Models.Entities;
using System;

namespace RFIDCardService.Models
{
    public class AdmissionsAddingResult
    {
        public AdmissionsAddingResult(Employee employee)
        {
            this.Employee = employee;
            // Created here so SetResult always has an object to write into.
            CanAddAdmission = new CanAddAdmission();
        }

        public Employee Employee { get; set; }
        public CanAddAdmission CanAddAdmission { get; set; }

        /// <summary>
        /// Picks the flag for the data type and overwrites it with status, so a repeated call for
        /// the same type keeps only the last status. Any other enum value throws
        /// ArgumentOutOfRangeException and leaves every flag unchanged.
        /// </summary>
        public AdmissionsAddingResult SetResult(DataTypeForAccess dataTypeForAccess, bool status)
        {
            switch (dataTypeForAccess)
            {
                case DataTypeForAccess.RFID:
                    CanAddAdmission.CanRfid = status;
                    break;
                case DataTypeForAccess.NFC:
                    CanAddAdmission.CanNFC = status;
                    break;
                case DataTypeForAccess.Fingerprint:
                    CanAddAdmission.CanFingerprint = status;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(dataTypeForAccess));
            }

            return this;
        }
    }
}
