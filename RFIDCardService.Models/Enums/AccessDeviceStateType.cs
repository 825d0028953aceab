namespace RFIDCardService.Models
{
    /// <summary>
    /// State of one data type on an access device. No caller names a member yet.
    /// </summary>
    public enum AccessDeviceStateType
    {
    }
}
