/*
 * Runs the program's AuthorizeService, DataProvider and HubsProvider against an AccessServer that
 * ServiceFixture starts on its default prefix and data file, and calls Request directly for the
 * no-service and query cases. Most tests take one path: sign in as operator, load that user's
 * hubs, select one by tenant id, then call the data provider with the access token. Their
 * assertions compare against the server's data, such as employees 1 to 4 in tenant 1 and a single
 * employee in tenant 2. Tokens, the user id and the chosen hub go through SettingsProvider, and
 * the class joins the "Settings" collection, so it never runs in parallel with other classes in
 * it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using AccessMonitorDataManager.Infrastructure.Core.Logging;
using AccessMonitorDataManager.Infrastructure.Core.RequestSender;
using AccessMonitorDataManager.Infrastructure.DataAccess;
using AccessMonitorDataManager.Models.EventArgs;
using AccessService;
using RFIDCardService.Models.Api;
using RFIDCardService.Models.Entities;
using Xunit;

namespace AccessMonitorDataManager.Infrastructure.Tests
{
    /// <summary>
    /// xUnit makes one of these per test class, so one server answers every test in ServiceTests.
    /// Data one test adds goes to the same server the next test reads.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        public ServiceFixture()
        {
            EntryAssembly.Set();
            Server = new AccessServer(AccessServer.DefaultPrefix, AccessServer.DefaultDataFile);
            Server.Start();
        }

        public AccessServer Server { get; }

        /// <summary>
        /// Stops the server after the last test of the class.
        /// </summary>
        public void Dispose() => Server.Dispose();
    }

    /// <summary>
    /// The service client as the program joins it, against the stand-in service on the DEBUG address.
    /// </summary>
    [Collection("Settings")]
    public class ServiceTests : IClassFixture<ServiceFixture>
    {
        private readonly NLogLogger logger = new NLogLogger();
        private readonly SettingsProvider settingsProvider = new SettingsProvider();
        private readonly AuthorizeService authorizeService;
        private readonly DataProvider dataProvider;
        private readonly HubsProvider hubsProvider;

        public ServiceTests()
        {
            authorizeService = new AuthorizeService(settingsProvider, logger);
            dataProvider = new DataProvider(logger, settingsProvider);
            hubsProvider = new HubsProvider(settingsProvider);
        }

        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (var c in text)
            {
                secure.AppendChar(c);
            }

            return secure;
        }

        /// <summary>
        /// Signs in as the operator, whose hubs are tenants 1 and 2, and selects the given one.
        /// </summary>
        private async Task<string> SignIn(short tenantId = 1)
        {
            // Authorize must succeed first, since the access token it leaves is what the hub
            // lookup and every later call use.
            Assert.True(await authorizeService.Authorize("operator", Secure("operator-pass")));
            var token = authorizeService.ActiveToken.AccessToken;
            hubsProvider.SetHubs((await dataProvider.GetUserHubs(token)).Result);
            // Single throws unless exactly one hub has this tenant id, which fails the test at
            // this point.
            hubsProvider.SelectHub(hubsProvider.Hubs.Single(h => h.TenantId == tenantId));
            return token;
        }

        private async Task<Employee> GetEmployee(string token, int id)
            => (await dataProvider.GetEmployees(token)).Result.Single(e => e.Id == id);

        [Fact]
        public async Task SignInSavesTokenAndLoginAndRaisesAuthorized()
        {
            // Logs out first and subscribes afterwards, so the only state seen is the one raised
            // by Authorize.
            authorizeService.LogOut();
            AuthState? state = null;
            authorizeService.AuthStateChanged += (s, e) => state = e.AuthState;

            Assert.True(await authorizeService.Authorize("operator", Secure("operator-pass")));

            Assert.Equal(AuthState.Authorized, state);
            Assert.True(authorizeService.IsAuthorized);
            Assert.Equal("operator", authorizeService.Login);
            Assert.Equal("operator", settingsProvider.GetUserId());
            Assert.True(authorizeService.ActiveToken.ExpireDate > DateTime.Now);
        }

        [Fact]
        public async Task WrongPasswordIsRefusedAndLogOutForgetsTheToken()
        {
            // Tried before signing in, so the refusal does not depend on an earlier session.
            Assert.False(await authorizeService.Authorize("operator", Secure("wrong")));

            await SignIn();
            AuthState? state = null;
            authorizeService.AuthStateChanged += (s, e) => state = e.AuthState;
            authorizeService.LogOut();

            Assert.Equal(AuthState.NotAuthorized, state);
            Assert.False(authorizeService.IsAuthorized);
            // After LogOut there is no token left, so there is nothing to refresh.
            Assert.False(await authorizeService.RefreshTokenIfExpired());
        }

        [Fact]
        public async Task ExpiredTokenIsRefreshed()
        {
            var oldToken = await SignIn();
            // A fresh token is not refreshed: the call succeeds and the access token stays the
            // same.
            Assert.True(await authorizeService.RefreshTokenIfExpired());
            Assert.Equal(oldToken, authorizeService.ActiveToken.AccessToken);

            var expired = authorizeService.ActiveToken;
            // Backdated by one minute and saved through the settings, so the next refresh sees an
            // expired token.
            expired.ExpireDate = DateTime.Now.AddMinutes(-1);
            settingsProvider.SetupToken(expired);

            Assert.True(await authorizeService.RefreshTokenIfExpired());
            var newToken = authorizeService.ActiveToken.AccessToken;
            Assert.NotEqual(oldToken, newToken);
            Assert.True((await dataProvider.GetEmployees(newToken)).IsSuccess);

            // An expired token whose refresh token the server does not know cannot be renewed.
            expired.RefreshToken = "unknown";
            settingsProvider.SetupToken(expired);
            Assert.False(await authorizeService.RefreshTokenIfExpired());
        }

        [Fact]
        public async Task EmployeesFollowTheSelectedHub()
        {
            var token = await SignIn(1);

            var employees = (await dataProvider.GetEmployees(token)).Result;
            // Sorted first, so the order in which the server lists employees does not matter.
            Assert.Equal(new[] { 1, 2, 3, 4 }, employees.Select(e => e.Id).OrderBy(id => id));
            var anna = employees.Single(e => e.Id == 1);
            Assert.Equal("Engineer", anna.Position.PositionName);
            // Exactly one NFC code of employee 1 may have no disable date.
            Assert.Single(anna.NearFieldCommunications, n => n.DisableDate == null);
            Assert.NotEmpty(anna.Fingerprints);

            // Same token as before; only the selected hub changes, and tenant 2 has a single
            // employee.
            hubsProvider.SelectHub(hubsProvider.Hubs.Single(h => h.TenantId == 2));

            employees = (await dataProvider.GetEmployees(token)).Result;
            Assert.Equal("Volkov", employees.Single().LastName);
        }

        [Fact]
        public async Task SavedTenantRestoresTheHub()
        {
            // The first choice of a hub on this account also makes the settings folder.
            var company = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).CompanyName;
            // The local application data folder named after the entry assembly's company. Deleting
            // it means the only hub choice a new SettingsProvider can read is the one SignIn(2)
            // saves.
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), company);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }

            var token = await SignIn(2);

            // A new provider with its own SettingsProvider, so the hub can come only from saved
            // settings, not from memory.
            var restored = new HubsProvider(new SettingsProvider());
            restored.SetHubs((await dataProvider.GetUserHubs(token)).Result);

            Assert.Equal(2, restored.GetCurrentHub().TenantId);
            Assert.Equal("South Warehouse", restored.GetCurrentHub().TenantName);
        }

        [Fact]
        public async Task NfcPasswordIsTheHubs()
        {
            var token = await SignIn(1);

            var response = await dataProvider.GetNFCPassword(token);

            Assert.True(response.IsSuccess);
            // 305419896 is 0x12345678.
            Assert.Equal(305419896UL, response.Result);
        }

        [Fact]
        public async Task NewNfcCodeDisablesTheActiveOne()
        {
            var token = await SignIn(1);
            // Employee 4's one active code, taken before a new one is made.
            var oldCode = (await GetEmployee(token, 4)).NearFieldCommunications.Single(n => n.DisableDate == null);

            var response = await dataProvider.GenerateNewNfc(4, token);

            Assert.True(response.IsSuccess);
            // The old code stays in the list, now with a disable date.
            Assert.NotNull(response.Result.Single(n => n.Data == oldCode.Data).DisableDate);
            var active = response.Result.Single(n => n.DisableDate == null);
            Assert.NotEqual(oldCode.Data, active.Data);
            // A new code must fit in three bytes, 0 to 0xFFFFFF.
            Assert.InRange(active.Data, 0, 0xFFFFFF);
        }

        [Fact]
        public async Task FingerprintIsStoredOnTheEmployee()
        {
            var token = await SignIn(1);
            var fingerprint = new Fingerprint { Data = new byte[] { 1, 2, 3 }, Description = "Left index" };

            var response = await dataProvider.SendFingerprints(new FingerprintForAdding { EmployeeId = 3, Fingerprint = fingerprint }, token);

            Assert.True(response.IsSuccess);
            // Found by description, since the employee may have other fingerprints; xUnit compares
            // the byte arrays by content.
            var stored = (await GetEmployee(token, 3)).Fingerprints.Single(f => f.Description == "Left index");
            Assert.Equal(fingerprint.Data, stored.Data);
        }

        [Fact]
        public async Task RfidCardOfAnotherEmployeeNeedsOverride()
        {
            var token = await SignIn(1);
            var card = new RFIDCard { CardNumber = 0x00C0FFEE };

            // The card goes to employee 2 first, so the next request asks for a card that is
            // already taken.
            Assert.True((await dataProvider.SendRFIDCard(new RfidCardForAdding { EmployeeId = 2, RFIDCard = card }, token)).IsSuccess);

            var refused = await dataProvider.SendRFIDCard(new RfidCardForAdding { EmployeeId = 3, RFIDCard = card }, token);
            // Without Override, the same card for another employee is refused with 409 Conflict.
            Assert.Equal(HttpStatusCode.Conflict, refused.Error.ErrorCode);

            var moved = await dataProvider.SendRFIDCard(new RfidCardForAdding { EmployeeId = 3, RFIDCard = card, Override = true }, token);
            Assert.True(moved.IsSuccess);

            // Even a card already linked cannot go to an employee the server does not have.
            var unknown = await dataProvider.SendRFIDCard(new RfidCardForAdding { EmployeeId = 999, RFIDCard = card }, token);
            Assert.False(unknown.IsSuccess);
        }

        [Fact]
        public async Task BadTokenGivesUnauthorized()
        {
            // Signs in only to select a hub, so the 401 comes from the token alone.
            await SignIn(1);

            var response = await dataProvider.GetEmployees("not-a-token");

            Assert.Equal(HttpStatusCode.Unauthorized, response.Error.ErrorCode);
        }

        [Fact]
        public async Task ServiceDownGivesErrorWithItsMessage()
        {
            // The test expects no service listening on localhost port 1, so the request fails and
            // must still carry a message.
            var request = new Request<string>(HttpMethod.Get, new Uri("http://localhost:1/v3/GetEmployees/"), new JsonParser<string>(), logger);

            var response = await request.SetupRequest();

            Assert.False(response.IsSuccess);
            Assert.False(string.IsNullOrEmpty(response.Error.Message));
        }

        [Fact]
        public async Task GetParametersAreSentAsGiven()
        {
            var handler = new RecordingHandler();
            var request = new Request<string>(HttpMethod.Get, new Uri("http://localhost:1/v3/GetEmployees/"), new JsonParser<string>(), logger);
            // The value holds an ampersand, quotes and angle brackets. It comes back unchanged
            // only if it is encoded in the query.
            request.AddParameter("name", "Lee & \"Ann\" <x>");

            await request.SetupRequest(handler);

            // ParseQueryString decodes the query the handler recorded.
            Assert.Equal("Lee & \"Ann\" <x>", HttpUtility.ParseQueryString(handler.Uri.Query)["name"]);
        }

        /// <summary>
        /// Keeps the address of the request it is handed and answers it with an empty 200.
        /// </summary>
        private sealed class RecordingHandler : DelegatingHandler
        {
            public Uri Uri { get; private set; }

            /// <summary>
            /// Answers without touching the network, so nothing is sent to port 1.
            /// </summary>
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Uri = request.RequestUri;
                // An empty 200 answer; the test checks only the address, not the parsed result.
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(string.Empty) });
            }
        }
    }
}
