/*
 * Event arguments carrying one value of type T, set in the constructor and writable afterwards.
 */
using NullGuard;
using System;

namespace AccessMonitorDataManager.Models.EventArgs
{
    [NullGuard(ValidationFlags.AllPublic)]
    public class ValueChangedEventArgs<T> : System.EventArgs
    {
        public ValueChangedEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; set; }
    }
}
