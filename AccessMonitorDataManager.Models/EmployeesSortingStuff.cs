/*
 * Choices of grouping field and of filtering by NFC tag presence.
 */
namespace AccessMonitorDataManager.Models
{
    public enum SortValues
    {
        FirstName,
        LastName,
        Position
    }

    public enum NFCSortValues
    {
        Any,
        With,
        Without
    }
}
