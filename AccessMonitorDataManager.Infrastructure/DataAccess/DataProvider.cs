/*
 * Wraps calls to a versioned HTTP API that fetch employees, hubs and an NFC password, post
 * fingerprints and RFID cards, and request new NFC data. Each public method builds a URI from a
 * run-mode base address plus a fixed path, adds a Bearer authorization header, and wraps both in a
 * Request with a JSON parser for the expected result type and the shared logger. That Request is
 * then passed to Execute. POST methods serialize their payload into a StringContent and pass an
 * application/json media type.
 */
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.Models.Helpers;
using AccessMonitorDataManager.Infrastructure.Core.RequestSender;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using RFIDCardService.Models.Api;
using RFIDCardService.Models.Entities;
using ILogger = AccessMonitorDataManager.Infrastructure.Core.Interfaces.ILogger;
using Newtonsoft.Json;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    /// <summary>
    /// Holds no per-call state, so one instance can serve any number of calls with different access
    /// tokens.
    /// </summary>
    public class DataProvider : ApiProviderBase, IDataService
    {
        /// <summary>
        /// Handed to every Request this class builds, so request logging goes through this one
        /// instance.
        /// </summary>
        private readonly ILogger logger;
        public DataProvider(ILogger logger, ISettingsProvider settingsProvider)
            : base(settingsProvider)
        {
            this.logger = logger;
        }

        public async Task<Response<List<Employee>>> GetEmployees(string accessToken)
        {
            var uri = GetUri("/v3/GetEmployees/");
            var parser = new JsonParser<List<Employee>>();
            var header = GetHeader(accessToken);
            var request = new Request<List<Employee>>(HttpMethod.Get, uri, parser, logger, header);
            return await Execute(request);
        }

        public async Task<Response<ulong>> GetNFCPassword(string accessToken)
        {
            var uri = GetUri("/v3/GetNFCPassword/");
            var header = GetHeader(accessToken);
            // The response body must parse as an unsigned 64-bit JSON number; any other shape is
            // left to the parser and Execute to handle.
            var request = new Request<ulong>(HttpMethod.Get, uri, new JsonParser<ulong>(), logger, header);
            return await Execute(request);
        }

        public async Task<Response<string>> SendFingerprints(FingerprintForAdding sendingList, string accessToken)
        {
            var uri = GetUri("/v3/SetFingerprints/");
            var parser = new JsonParser<string>();
            var mediaTypeHeader = new MediaTypeHeaderValue("application/json");
            var header = GetHeader(accessToken);
            // Uses Newtonsoft.Json default settings, so property names go out exactly as declared
            // on the payload type.
            string sendingListSerialized = JsonConvert.SerializeObject(sendingList);
            var request = new Request<string>(HttpMethod.Post, uri, parser, mediaTypeHeader, logger, header)
            {
                PostContent = new StringContent(sendingListSerialized)
            };
            return await Execute(request);
        }

        public async Task<Response<string>> SendRFIDCard(RfidCardForAdding sendingRfidCard, string accessToken)
        {
            var uri = GetUri("v3/SetRfidCard/");
            var parser = new JsonParser<string>();
            var mediaTypeHeader = new MediaTypeHeaderValue("application/json");
            var header = GetHeader(accessToken);
            string sendingListSerialized = JsonConvert.SerializeObject(sendingRfidCard);
            var request = new Request<string>(HttpMethod.Post, uri, parser, mediaTypeHeader, logger, header)
            {
                PostContent = new StringContent(sendingListSerialized)
            };
            return await Execute(request);
        }

        public async Task<Response<List<Hub>>> GetUserHubs(string accessToken)
        {
            var uri = GetUri("v3/GetUserHubs/");
            var header = GetHeader(accessToken);
            var request = new Request<List<Hub>>(HttpMethod.Get, uri, new JsonParser<List<Hub>>(), logger, header);
            return await Execute(request);
        }

        public async Task<Response<List<NearFieldCommunication>>> GenerateNewNfc(int employeeId, string accessToken)
        {
            var uri = GetUri("v3/GenerateNewNfc/");
            var mediaTypeHeader = new MediaTypeHeaderValue("application/json");
            var header = GetHeader(accessToken);
            // The body is the bare decimal employee id, not a JSON object; for example, 42 is sent
            // as the text "42".
            var request = new Request<List<NearFieldCommunication>>(HttpMethod.Post, uri, new JsonParser<List<NearFieldCommunication>>(), mediaTypeHeader, logger, header)
            {
                PostContent = new StringContent(employeeId.ToString())
            };
            return await Execute(request);
        }

        /// <summary>
        /// The token is interpolated unchanged, so "abc" becomes "Bearer abc" and a null token
        /// yields "Bearer " with nothing after it.
        /// </summary>
        private static Dictionary<string, string> GetHeader(string accessToken)
        {
            return new Dictionary<string, string>
            {
                { "Authorization", $"Bearer {accessToken}" }
            };
        }

        private Uri GetUri(string path)
        {
            var uriBuilder = new UriBuilder(UriSelector.GetUriBasedOnRunMode)
            {
                Path = path
            };
            return uriBuilder.Uri;
        }
    }
}
