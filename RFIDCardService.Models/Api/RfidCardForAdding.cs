using RFIDCardService.Models.Entities;

namespace RFIDCardService.Models.Api
{
    /// <summary>
    /// Body of the request that gives an RFID card to an employee. Override asks the service to
    /// take the card from its current holder.
    /// </summary>
    public class RfidCardForAdding
    {
        public int EmployeeId { get; set; }

        public RFIDCard RFIDCard { get; set; }

        public bool Override { get; set; }
    }
}
