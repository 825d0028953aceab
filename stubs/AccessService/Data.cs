// A stand-in for the central access service (not available here): the state it works on, loaded
// from data.json. The entity classes carry the JSON names of RFIDCardService.Models' entities, so
// the client reads them as its own; navigation collections hold only what the client reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace AccessService
{
    internal class ServiceData
    {
        public List<User> Users { get; set; } = new List<User>();

        public List<Tenant> Tenants { get; set; } = new List<Tenant>();

        /// <summary>
        /// Fills the ids and links that the data file leaves implicit (tenant, employee, position,
        /// card), so every entity answers like one read from a database.
        /// </summary>
        public void Link()
        {
            foreach (var tenant in Tenants)
            {
                tenant.Positions.ForEach(position => position.TenantId = tenant.Id);
                tenant.RFIDCards.ForEach(card => card.TenantId = tenant.Id);
                foreach (var employee in tenant.Employees)
                {
                    employee.TenantId = tenant.Id;
                    employee.Position = tenant.Positions.FirstOrDefault(position => position.Id == employee.PositionId);
                    foreach (var nfc in employee.NearFieldCommunications)
                    {
                        nfc.TenantId = tenant.Id;
                        nfc.EmployeeId = employee.Id;
                    }
                    foreach (var fingerprint in employee.Fingerprints)
                    {
                        fingerprint.TenantId = tenant.Id;
                        fingerprint.EmployeeId = employee.Id;
                    }
                    foreach (var held in employee.EmployeeRFIDCards)
                    {
                        held.TenantId = tenant.Id;
                        held.EmployeeId = employee.Id;
                        held.RFIDCard = tenant.RFIDCards.First(card => card.Id == held.RFIDCardId);
                    }
                }
            }
        }
    }

    internal class User
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public List<UserHub> Hubs { get; set; } = new List<UserHub>();
    }

    internal class UserHub
    {
        public short TenantId { get; set; }

        public bool IsOwner { get; set; }
    }

    internal class Tenant
    {
        public short Id { get; set; }

        public string Name { get; set; }

        public ulong NfcPassword { get; set; }

        public List<Position> Positions { get; set; } = new List<Position>();

        public List<RFIDCard> RFIDCards { get; set; } = new List<RFIDCard>();

        public List<Employee> Employees { get; set; } = new List<Employee>();
    }

    internal class Position
    {
        public int Id { get; set; }

        public short TenantId { get; set; }

        public string PositionName { get; set; }

        public bool IsDeleted { get; set; }
    }

    internal class Employee
    {
        public int Id { get; set; }

        public short TenantId { get; set; }

        public int? PositionId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public DateTime CreatedAt { get; set; }

        public bool EmployeeEnabled { get; set; } = true;

        public bool IsFired { get; set; }

        public Position Position { get; set; }

        public List<NearFieldCommunication> NearFieldCommunications { get; set; } = new List<NearFieldCommunication>();

        public List<Fingerprint> Fingerprints { get; set; } = new List<Fingerprint>();

        public List<EmployeeRFIDCard> EmployeeRFIDCards { get; set; } = new List<EmployeeRFIDCard>();
    }

    internal class NearFieldCommunication
    {
        public int Id { get; set; }

        public short TenantId { get; set; }

        public int EmployeeId { get; set; }

        public DateTime ApplyingDate { get; set; }

        public DateTime? DisableDate { get; set; }

        /// <summary>
        /// The code, 0..0xFFFFFF, unique within the tenant.
        /// </summary>
        public int Data { get; set; }
    }

    internal class Fingerprint
    {
        public int Id { get; set; }

        public short TenantId { get; set; }

        public int EmployeeId { get; set; }

        public DateTime ApplyingDate { get; set; }

        public DateTime? DisableDate { get; set; }

        public byte[] Data { get; set; }

        public string Description { get; set; }
    }

    internal class RFIDCard
    {
        public int Id { get; set; }

        public short TenantId { get; set; }

        public bool IsDeleted { get; set; }

        public int CardNumber { get; set; }
    }

    internal class EmployeeRFIDCard
    {
        public int Id { get; set; }

        public short TenantId { get; set; }

        public int EmployeeId { get; set; }

        public int RFIDCardId { get; set; }

        public DateTime ApplyingDate { get; set; }

        public DateTime? DisableDate { get; set; }

        public RFIDCard RFIDCard { get; set; }
    }

    /// <summary>
    /// Body of v3/SetFingerprints, as the client serializes RFIDCardService.Models.Api.FingerprintForAdding.
    /// </summary>
    internal class FingerprintForAdding
    {
        public int EmployeeId { get; set; }

        public Fingerprint Fingerprint { get; set; }
    }

    /// <summary>
    /// Body of v3/SetRfidCard, as the client serializes RFIDCardService.Models.Api.RfidCardForAdding.
    /// </summary>
    internal class RfidCardForAdding
    {
        public int EmployeeId { get; set; }

        public RFIDCard RFIDCard { get; set; }

        public bool Override { get; set; }
    }
}
