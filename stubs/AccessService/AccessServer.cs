// A stand-in for the central access service (not available here): a small HTTP server with the
// token endpoint and the v3 calls of the client's DataProvider, working on the state loaded from a
// data file of its own (data.json). Started by Main (see README) or in-process by tests.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace AccessService
{
    public class AccessServer : IDisposable
    {
        public const string DefaultPrefix = "http://localhost:51667/";

        private readonly object sync = new object();
        private readonly HttpListener listener = new HttpListener();
        private readonly ServiceData data;
        private readonly Dictionary<string, (User User, DateTime Expires)> accessTokens = new Dictionary<string, (User, DateTime)>();
        private readonly Dictionary<string, User> refreshTokens = new Dictionary<string, User>();
        private readonly Random random = new Random();
        private Thread thread;

        /// <summary>
        /// Ids of the entities created while running; the data file keeps its ids below this.
        /// </summary>
        private int nextId = 1000;

        /// <param name="prefix">HttpListener prefix, e.g. http://localhost:51667/ (a missing final '/' is added).</param>
        /// <param name="dataFile">The JSON state to start from; it is read once and never written.</param>
        public AccessServer(string prefix, string dataFile)
        {
            if (prefix == null)
            {
                throw new ArgumentNullException(nameof(prefix));
            }

            if (dataFile == null)
            {
                throw new ArgumentNullException(nameof(dataFile));
            }

            listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            data = JsonConvert.DeserializeObject<ServiceData>(File.ReadAllText(dataFile));
            data.Link();
        }

        /// <summary>
        /// data.json beside the assembly (copied to the output of this project and of its referrers).
        /// </summary>
        public static string DefaultDataFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");

        /// <summary>
        /// Lifetime in seconds (expires_in) of the access tokens issued from now on.
        /// </summary>
        public int TokenLifetime { get; set; } = 3600;

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : DefaultPrefix;
            using (var server = new AccessServer(prefix, args.Length > 1 ? args[1] : DefaultDataFile))
            {
                server.Start();
                Console.WriteLine($"Access service stand-in listening on {prefix}; Enter stops it.");
                if (Console.ReadLine() == null)
                {
                    // No console input (started in the background): serve until the process is killed.
                    new ManualResetEvent(false).WaitOne();
                }
            }
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
            thread?.Join(TimeSpan.FromSeconds(5));
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Close() ends the wait with an exception.
                    return;
                }

                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            string text;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                lock (sync)
                {
                    text = Answer(context.Request, body);
                }
            }
            catch (Refusal refusal)
            {
                status = refusal.Status;
                text = refusal.Body;
            }
            catch (Exception exception) when (exception is JsonException || exception is FormatException || exception is OverflowException)
            {
                status = 400;
                text = Message(exception.Message);
            }
            catch (Exception exception)
            {
                status = 500;
                text = Message(exception.Message);
            }

            try
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                var response = context.Response;
                response.StatusCode = status;
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception exception) when (exception is HttpListenerException || exception is IOException)
            {
                // The caller has gone; nothing to answer.
            }
        }

        private string Answer(HttpListenerRequest request, string body)
        {
            string call = request.HttpMethod + " " + request.Url.AbsolutePath.Trim('/').ToLowerInvariant();
            if (call == "POST token")
            {
                return IssueToken(HttpUtility.ParseQueryString(body));
            }

            if (!call.Contains(" v3/"))
            {
                throw new Refusal(404, Message("No such call."));
            }

            User user = Authenticate(request.Headers["Authorization"]);
            if (call == "GET v3/getuserhubs")
            {
                return Json(user.Hubs.Select(hub => new
                {
                    hub.IsOwner,
                    hub.TenantId,
                    TenantName = data.Tenants.First(tenant => tenant.Id == hub.TenantId).Name
                }));
            }

            Tenant current = SelectTenant(user, request.Headers["TenantId"]);
            switch (call)
            {
                case "GET v3/getemployees":
                    return Json(current.Employees);
                case "GET v3/getnfcpassword":
                    return Json(current.NfcPassword);
                case "POST v3/generatenewnfc":
                    return Json(GenerateNewNfc(current, FindEmployee(current, JsonConvert.DeserializeObject<int>(body))));
                case "POST v3/setfingerprints":
                    return SetFingerprint(current, JsonConvert.DeserializeObject<FingerprintForAdding>(body));
                case "POST v3/setrfidcard":
                    return SetRfidCard(current, JsonConvert.DeserializeObject<RfidCardForAdding>(body));
                default:
                    throw new Refusal(404, Message("No such call."));
            }
        }

        private string IssueToken(NameValueCollection form)
        {
            User user;
            switch (form["grant_type"])
            {
                case "password":
                    user = data.Users.FirstOrDefault(candidate =>
                        string.Equals(candidate.UserName, form["username"], StringComparison.OrdinalIgnoreCase)
                        && candidate.Password == form["password"]);
                    if (user == null)
                    {
                        throw new Refusal(400, TokenError("invalid_grant", "The user name or password is incorrect."));
                    }

                    break;
                case "refresh_token":
                    // A refresh token is good for one use; the answer carries the next one.
                    string refreshToken = form["refresh_token"] ?? string.Empty;
                    if (!refreshTokens.TryGetValue(refreshToken, out user))
                    {
                        throw new Refusal(400, TokenError("invalid_grant", "The refresh token is invalid."));
                    }

                    refreshTokens.Remove(refreshToken);
                    break;
                default:
                    throw new Refusal(400, TokenError("unsupported_grant_type", "The grant type is not supported."));
            }

            string accessToken = NewToken();
            string newRefreshToken = NewToken();
            DateTime expires = DateTime.Now.AddSeconds(TokenLifetime);
            accessTokens[accessToken] = (user, expires);
            refreshTokens[newRefreshToken] = user;
            return Json(new
            {
                access_token = accessToken,
                token_type = "bearer",
                expires_in = TokenLifetime,
                refresh_token = newRefreshToken,
                expire_date = expires
            });
        }

        private User Authenticate(string header)
        {
            const string scheme = "Bearer ";
            if (header != null && header.StartsWith(scheme, StringComparison.OrdinalIgnoreCase)
                && accessTokens.TryGetValue(header.Substring(scheme.Length).Trim(), out var grant)
                && grant.Expires > DateTime.Now)
            {
                return grant.User;
            }

            throw new Refusal(401, Message("Authorization has been denied for this request."));
        }

        /// <summary>
        /// The tenant named by the TenantId header; without it (or with 0) the user's first hub.
        /// </summary>
        private Tenant SelectTenant(User user, string header)
        {
            short id = string.IsNullOrEmpty(header) ? (short)0 : short.Parse(header);
            if (id == 0)
            {
                id = user.Hubs.Select(hub => hub.TenantId).FirstOrDefault();
            }

            if (!user.Hubs.Any(hub => hub.TenantId == id))
            {
                throw new Refusal(403, Message("The hub is not one of the user's hubs."));
            }

            return data.Tenants.First(tenant => tenant.Id == id);
        }

        private static Employee FindEmployee(Tenant tenant, int employeeId)
        {
            return tenant.Employees.FirstOrDefault(employee => employee.Id == employeeId)
                ?? throw new Refusal(404, Message($"No employee {employeeId} in the hub."));
        }

        private List<NearFieldCommunication> GenerateNewNfc(Tenant tenant, Employee employee)
        {
            DateTime now = DateTime.Now;
            employee.NearFieldCommunications.Where(nfc => nfc.DisableDate == null).ToList().ForEach(nfc => nfc.DisableDate = now);

            var used = new HashSet<int>(tenant.Employees.SelectMany(other => other.NearFieldCommunications).Select(nfc => nfc.Data));
            int code;
            do
            {
                code = random.Next(0x1000000);
            }
            while (used.Contains(code));

            employee.NearFieldCommunications.Add(new NearFieldCommunication
            {
                Id = nextId++,
                TenantId = tenant.Id,
                EmployeeId = employee.Id,
                ApplyingDate = now,
                Data = code
            });
            return employee.NearFieldCommunications;
        }

        private string SetFingerprint(Tenant tenant, FingerprintForAdding adding)
        {
            var employee = FindEmployee(tenant, adding?.EmployeeId ?? 0);
            var fingerprint = adding.Fingerprint;
            if (fingerprint?.Data == null || fingerprint.Data.Length == 0
                || string.IsNullOrWhiteSpace(fingerprint.Description) || fingerprint.Description.Length > 250)
            {
                throw new Refusal(400, Message("A fingerprint needs data and a description of at most 250 characters."));
            }

            employee.Fingerprints.Add(new Fingerprint
            {
                Id = nextId++,
                TenantId = tenant.Id,
                EmployeeId = employee.Id,
                ApplyingDate = DateTime.Now,
                Data = fingerprint.Data,
                Description = fingerprint.Description
            });
            return Json("OK");
        }

        private string SetRfidCard(Tenant tenant, RfidCardForAdding adding)
        {
            var employee = FindEmployee(tenant, adding?.EmployeeId ?? 0);
            int number = adding.RFIDCard?.CardNumber ?? -1;
            if (number < 0 || number > 0xFFFFFF)
            {
                throw new Refusal(400, Message("The card number must be between 0 and 16777215."));
            }

            var card = tenant.RFIDCards.FirstOrDefault(candidate => candidate.CardNumber == number && !candidate.IsDeleted);
            if (card == null)
            {
                card = new RFIDCard { Id = nextId++, TenantId = tenant.Id, CardNumber = number };
                tenant.RFIDCards.Add(card);
            }

            var holdings = tenant.Employees.SelectMany(other => other.EmployeeRFIDCards)
                .Where(held => held.RFIDCardId == card.Id && held.DisableDate == null).ToList();
            if (holdings.Any(held => held.EmployeeId == employee.Id))
            {
                return Json("OK");
            }

            if (holdings.Count > 0 && !adding.Override)
            {
                throw new Refusal(409, Message("The card belongs to another employee."));
            }

            DateTime now = DateTime.Now;
            holdings.ForEach(held => held.DisableDate = now);
            employee.EmployeeRFIDCards.Add(new EmployeeRFIDCard
            {
                Id = nextId++,
                TenantId = tenant.Id,
                EmployeeId = employee.Id,
                RFIDCardId = card.Id,
                ApplyingDate = now,
                RFIDCard = card
            });
            return Json("OK");
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
        }

        private static string Json(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        private static string Message(string message)
        {
            return Json(new { Message = message });
        }

        private static string TokenError(string error, string description)
        {
            return Json(new { error, error_description = description });
        }

        /// <summary>
        /// Ends a call with an HTTP error status and a JSON body.
        /// </summary>
        private class Refusal : Exception
        {
            public Refusal(int status, string body)
            {
                Status = status;
                Body = body;
            }

            public int Status { get; }

            public string Body { get; }
        }
    }
}
