/*
 * Result of a dialog: an untyped returned value paired with the OperationResult choice.
 */
using AccessMonitorDataManager.Models.Enums;
using NullGuard;

namespace AccessMonitorDataManager.Models
{
    [NullGuard(ValidationFlags.AllPublic)]
    public class DialogResult
    {
        public object Value { get; set; }
        public OperationResult OperationResult { get; set; }
    }
}
