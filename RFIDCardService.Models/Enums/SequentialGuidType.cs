namespace RFIDCardService.Models
{
    /// <summary>
    /// Where SequentialGuidGenerator puts the timestamp bytes of a new GUID.
    /// </summary>
    public enum SequentialGuidType
    {
        SequentialAsString,
        SequentialAsBinary,
        SequentialAtEnd
    }
}
