/*
 * Checks two per-access-type holders. In AdmissionsAddingResult, SetResult writes a single flag of
 * CanAddAdmission and returns the same instance so calls can be chained. In PossibleAmmount,
 * DecrementPossibleAmmount lowers a single counter. Both must throw ArgumentOutOfRangeException
 * for a type value outside the enum and leave their state as it was.
 */
using System;
using RFIDCardService.Models;
using RFIDCardService.Models.Entities;
using Xunit;

namespace AccessMonitorDataManager.Models.Tests
{
    public class AdmissionTests
    {
        [Fact]
        public void SetResultSetsOnlyTheGivenTypeAndChains()
        {
            var result = new AdmissionsAddingResult(new Employee());

            // The last RFID call overwrites the earlier true. Only Fingerprint stays set, and NFC,
            // never named, keeps its default false.
            var returned = result.SetResult(DataTypeForAccess.RFID, true)
                                 .SetResult(DataTypeForAccess.Fingerprint, true)
                                 .SetResult(DataTypeForAccess.RFID, false);

            Assert.Same(result, returned);
            Assert.False(result.CanAddAdmission.CanRfid);
            Assert.False(result.CanAddAdmission.CanNFC);
            Assert.True(result.CanAddAdmission.CanFingerprint);
        }

        [Fact]
        public void DecrementLowersOnlyTheGivenTypeWithoutLowerBound()
        {
            // The arguments fill the RFID, NFC and fingerprint counters in that order, as the
            // assertions below read them.
            var ammount = new PossibleAmmount(5, 1, 7);

            // NFC goes from 1 minus 3 to -2, which shows there is no floor at zero. Fingerprint
            // drops from 7 to 6 with the default step of one.
            ammount.DecrementPossibleAmmount(DataTypeForAccess.NFC, 3);
            ammount.DecrementPossibleAmmount(DataTypeForAccess.Fingerprint);

            Assert.Equal(5, ammount.RfidPossibleAmmount);
            Assert.Equal(-2, ammount.NfcPossibleAmmount);
            Assert.Equal(6, ammount.FingerprintsPossibleAmmount);
        }

        [Fact]
        public void UnknownDataTypeThrowsAndChangesNothing()
        {
            // Zero is cast in as a value the type checks must reject.
            var unknown = (DataTypeForAccess)0;
            var result = new AdmissionsAddingResult(new Employee());
            var ammount = new PossibleAmmount(1, 1, 1);

            Assert.Throws<ArgumentOutOfRangeException>(() => result.SetResult(unknown, true));
            Assert.Throws<ArgumentOutOfRangeException>(() => ammount.DecrementPossibleAmmount(unknown));

            Assert.False(result.CanAddAdmission.CanRfid || result.CanAddAdmission.CanNFC || result.CanAddAdmission.CanFingerprint);
            // Each counter started at 1, so a sum of 3 shows the failed call lowered none of them.
            Assert.Equal(3, ammount.RfidPossibleAmmount + ammount.NfcPossibleAmmount + ammount.FingerprintsPossibleAmmount);
        }
    }
}
