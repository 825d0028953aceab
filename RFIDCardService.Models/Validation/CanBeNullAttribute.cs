using System;

namespace RFIDCardService.Core.Validation
{
    /// <summary>
    /// Marks a parameter that may be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}
