namespace RFIDCardService.Models.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Исключение, создаваемое при недопустимом идентификаторе устройства доступа.
    /// </summary>
    [Serializable]
    public class AccessDeviceIdArgumentException : ArgumentException
    {
        ///<inheritdoc/>
        protected AccessDeviceIdArgumentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        ///<inheritdoc/>
        public AccessDeviceIdArgumentException(string message, Exception innerException) : base(message, innerException)
        {
        }

        ///<inheritdoc/>
        public AccessDeviceIdArgumentException(string message) : base(message)
        {
        }

        ///<inheritdoc/>
        public AccessDeviceIdArgumentException()
        {
        }
    }
}
