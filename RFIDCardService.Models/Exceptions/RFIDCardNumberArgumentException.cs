namespace RFIDCardService.Models.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Исключение, создаваемое при недопустимом номере карты доступа.
    /// </summary>
    [Serializable]
    public class RFIDCardNumberArgumentException : ArgumentException
    {
        ///<inheritdoc/>
        protected RFIDCardNumberArgumentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        ///<inheritdoc/>
        public RFIDCardNumberArgumentException(string message, Exception innerException) : base(message, innerException)
        {
        }

        ///<inheritdoc/>
        public RFIDCardNumberArgumentException(string message) : base(message)
        {
        }

        ///<inheritdoc/>
        public RFIDCardNumberArgumentException()
        {
        }
    }
}
