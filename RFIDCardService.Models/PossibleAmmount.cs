/*
 * Tracks how many more RFID, NFC and fingerprint entries can still be added. Counts start from the
 * constructor values and change only through DecrementPossibleAmmount.
 */
using System;

namespace RFIDCardService.Models
{
    public class PossibleAmmount
    {
        private int rfidPossibleAmmount;
        private int nfcPossibleAmmount;
        private int fingerprintsPossibleAmmount;

        public PossibleAmmount(int rfidPossibleAmmount, int nfcPossibleAmmount, int fingerprintsPossibleAmmount)
        {
            this.rfidPossibleAmmount = rfidPossibleAmmount;
            this.nfcPossibleAmmount = nfcPossibleAmmount;
            this.fingerprintsPossibleAmmount = fingerprintsPossibleAmmount;
        }

        public int RfidPossibleAmmount => rfidPossibleAmmount;

        public int NfcPossibleAmmount => nfcPossibleAmmount;

        public int FingerprintsPossibleAmmount => fingerprintsPossibleAmmount;

        /// <summary>
        /// Subtracts decrement from the chosen type's count, so 5 RFID with decrement 2 leaves 3.
        /// There is no lower bound, so counts can go negative, and a negative decrement raises
        /// them. An unknown type throws and changes nothing.
        /// </summary>
        public void DecrementPossibleAmmount(DataTypeForAccess dataTypeForAccess, int decrement = 1)
        {
            switch (dataTypeForAccess)
            {
                case DataTypeForAccess.RFID:
                    rfidPossibleAmmount -= decrement;
                    break;
                case DataTypeForAccess.NFC:
                    nfcPossibleAmmount -= decrement;
                    break;
                case DataTypeForAccess.Fingerprint:
                    fingerprintsPossibleAmmount -= decrement;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(dataTypeForAccess));
            }
        }
    }
}
