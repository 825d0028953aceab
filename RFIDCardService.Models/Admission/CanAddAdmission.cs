namespace RFIDCardService.Models.Admission
{
    /// <summary>
    /// Class CanAddAdmission.
    /// </summary>
    public class CanAddAdmission
    {
        /// <summary>
        /// Gets or sets a value indicating whether [can NFC].
        /// </summary>
        /// <value><c>true</c> if [can NFC]; otherwise, <c>false</c>.</value>
        public bool CanNFC { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [can RFID].
        /// </summary>
        /// <value><c>true</c> if [can RFID]; otherwise, <c>false</c>.</value>
        public bool CanRfid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [can fingerprint].
        /// </summary>
        /// <value><c>true</c> if [can fingerprint]; otherwise, <c>false</c>.</value>
        public bool CanFingerprint { get; set; }
    }
}
