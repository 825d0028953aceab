namespace RFIDCardService.Models.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Исключения, создаваемые при попытке добавить карту доступа, вместо уже существующей.
    /// </summary>
    [Serializable]
    public class RFIDCardNotFreeException : ArgumentException
    {
        ///<inheritdoc/>
        protected RFIDCardNotFreeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        ///<inheritdoc/>
        public RFIDCardNotFreeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        ///<inheritdoc/>
        public RFIDCardNotFreeException(string message) : base(message)
        {
        }

        ///<inheritdoc/>
        public RFIDCardNotFreeException()
        {
        }
    }
}
