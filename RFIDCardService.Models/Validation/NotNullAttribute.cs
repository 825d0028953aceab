using System;

namespace RFIDCardService.Core.Validation
{
    /// <summary>
    /// Marks a parameter that must not be null. Only a note to the reader: the method itself
    /// checks the value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
