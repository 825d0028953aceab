namespace RFIDCardService.Models
{
    /// <summary>
    /// Part of the access device a version belongs to, in the order of CommonVersions.
    /// AccessDeviceVersion accepts only 1 to 4.
    /// </summary>
    public enum VersionType
    {
        Controller = 1,
        Nfc = 2,
        Fingerprint = 3,
        Rfid = 4
    }
}
