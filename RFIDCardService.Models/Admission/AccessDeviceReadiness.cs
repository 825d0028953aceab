namespace RFIDCardService.Models.Admission
{
    /// <summary>
    /// Class AccessDeviceReadiness.
    /// </summary>
    public class AccessDeviceReadiness
    {
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value>The Id.</value>
        public int AccessDeviceId { get; set; }

        /// <summary>
        /// Gets or sets the admission capabilities of the access device.
        /// </summary>
        /// <value>The admission capabilities.</value>
        public CanAddAdmission CanAddAdmission { get; set; }
    }
}
