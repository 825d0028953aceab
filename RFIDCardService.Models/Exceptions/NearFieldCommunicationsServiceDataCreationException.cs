namespace RFIDCardService.Models.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Исключение, создаваемое при ошибке создания данных службы NFC.
    /// </summary>
    [Serializable]
    public class NearFieldCommunicationsServiceDataCreationException : ArgumentException
    {
        ///<inheritdoc/>
        protected NearFieldCommunicationsServiceDataCreationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        ///<inheritdoc/>
        public NearFieldCommunicationsServiceDataCreationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        ///<inheritdoc/>
        public NearFieldCommunicationsServiceDataCreationException(string message) : base(message)
        {
        }

        ///<inheritdoc/>
        public NearFieldCommunicationsServiceDataCreationException()
        {
        }
    }
}
