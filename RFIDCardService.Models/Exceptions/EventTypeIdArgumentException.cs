namespace RFIDCardService.Models.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Исключение, создаваемое при недопустимом идентификаторе типа события.
    /// </summary>
    [Serializable]
    public class EventTypeIdArgumentException : ArgumentException
    {
        ///<inheritdoc/>
        protected EventTypeIdArgumentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        ///<inheritdoc/>
        public EventTypeIdArgumentException(string message, Exception innerException) : base(message, innerException)
        {
        }

        ///<inheritdoc/>
        public EventTypeIdArgumentException(string message) : base(message)
        {
        }

        ///<inheritdoc/>
        public EventTypeIdArgumentException()
        {
        }
    }
}
