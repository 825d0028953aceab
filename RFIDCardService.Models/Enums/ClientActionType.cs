namespace RFIDCardService.Models
{
    /// <summary>
    /// Action recorded in the history of an API client. ApiClientActionsHistory accepts 0 to 4.
    /// </summary>
    public enum ClientActionType
    {
        Created = 0,
        Edited = 1,
        Locked = 2,
        Unlocked = 3,
        Deleted = 4
    }
}
