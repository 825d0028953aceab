/*
 * Declares the server calls, each taking an access token and returning a Response wrapper: loading
 * employees and the user's hubs, getting an NFC password, generating NFC records for an employee,
 * and uploading fingerprints or an RFID card.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AccessMonitorDataManager.Infrastructure.Core.RequestSender;
using Newtonsoft.Json;
using AccessMonitorDataManager.Models;
using RFIDCardService.Models.Api;
using RFIDCardService.Models.Entities;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    public interface IDataService
    {
        Task<Response<List<Employee>>> GetEmployees(string accessToken);

        Task<Response<ulong>> GetNFCPassword(string accessToken);
        Task<Response<string>> SendFingerprints(FingerprintForAdding list,string accessToken);
        Task<Response<string>> SendRFIDCard(RfidCardForAdding RFIDCard, string accessToken);

        Task<Response<List<NearFieldCommunication>>> GenerateNewNfc(int employeeId, string accessToken);

        Task<Response<List<AccessMonitorDataManager.Models.Hub>>> GetUserHubs(string accessToken);

    }
}
