namespace RFIDCardService.Models
{
    /// <summary>
    /// Kind of credential an access device reads. Values start at 1 because the entities accept
    /// only values from 1 up and store them as tinyint.
    /// </summary>
    public enum DataTypeForAccess
    {
        RFID = 1,
        NFC = 2,
        Fingerprint = 3
    }
}
