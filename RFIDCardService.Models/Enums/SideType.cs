namespace RFIDCardService.Models
{
    /// <summary>
    /// Side of the access device an event came from. Event accepts only 1 and 2.
    /// </summary>
    public enum SideType
    {
        In = 1,
        Out = 2
    }
}
