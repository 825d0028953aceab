using RFIDCardService.Models.Entities;

namespace RFIDCardService.Models.Api
{
    /// <summary>
    /// Body of the request that adds a fingerprint to an employee.
    /// </summary>
    public class FingerprintForAdding
    {
        public int EmployeeId { get; set; }

        public Fingerprint Fingerprint { get; set; }
    }
}
