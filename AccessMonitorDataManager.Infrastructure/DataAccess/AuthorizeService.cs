/*
 * Signs a user in with an OAuth-style password grant and renews the token with a refresh grant
 * once it has expired. All state lives in the settings provider, so IsAuthorized, Login and
 * ActiveToken read it on each call and change as soon as Authorize, RefreshTokenIfExpired or
 * LogOut write it. Authorize and LogOut raise AuthStateChanged only after the settings are
 * written, so handlers already see the new state; a refresh raises nothing. Both grants go through
 * RequestToken, which turns any failed or empty answer into null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Threading.Tasks;
using AccessMonitorDataManager.Infrastructure.Core.Interfaces;
using AccessMonitorDataManager.Infrastructure.Core.RequestSender;
using AccessMonitorDataManager.Infrastructure.Extensions;
using AccessMonitorDataManager.Models;
using AccessMonitorDataManager.Models.EventArgs;
using AccessMonitorDataManager.Models.Helpers;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    /// <summary>
    /// Signs in at the service's token endpoint and keeps the token, the login and the user id in
    /// the settings.
    /// </summary>
    public class AuthorizeService : ApiProviderBase, IAuthorizeService
    {
        private const string TokenPath = "/token";

        private readonly ISettingsProvider settingsProvider;
        private readonly ILogger logger;

        public AuthorizeService(ISettingsProvider settingsProvider, ILogger logger)
            : base(settingsProvider)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            this.settingsProvider = settingsProvider;
            this.logger = logger;
        }

        public event EventHandler<AuthStateChangedEventArgs> AuthStateChanged;

        /// <summary>
        /// Only the presence of a token is checked, not its expire date, so an expired token still
        /// counts as authorized until a refresh replaces it or LogOut clears it.
        /// </summary>
        public bool IsAuthorized => settingsProvider.GetToken() != null;

        public string Login => settingsProvider.GetLogin();

        public Token ActiveToken => settingsProvider.GetToken();

        public async Task<bool> Authorize(string login, SecureString password)
        {
            var token = await RequestToken(new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", login },
                { "password", password.GetInsecureString() }
            });

            // A refused sign-in leaves any stored token, login and user id as they were and raises
            // no event.
            if (token == null)
            {
                return false;
            }

            settingsProvider.SetupToken(token);
            settingsProvider.SetupLogin(login);
            // The token answer carries no user id, so the login stands for it.
            settingsProvider.SetupUserId(login);

            AuthStateChanged?.Invoke(this, new AuthStateChangedEventArgs(AuthState.Authorized));
            return true;
        }

        public async Task<bool> RefreshTokenIfExpired()
        {
            var token = settingsProvider.GetToken();
            if (token == null)
            {
                return false;
            }

            // Compared with local time, as RequestToken fills ExpireDate from DateTime.Now. For a
            // token issued at 10:00 with an hour's life, a call at 10:59 sends no request and a
            // call at 11:00 refreshes.
            if (token.ExpireDate > DateTime.Now)
            {
                return true;
            }

            var refreshedToken = await RequestToken(new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" },
                { "refresh_token", token.RefreshToken }
            });

            // A failed refresh keeps the expired token stored, so IsAuthorized still reports true
            // after this returns false.
            if (refreshedToken == null)
            {
                return false;
            }

            settingsProvider.SetupToken(refreshedToken);
            return true;
        }

        public void LogOut()
        {
            // The login is not cleared, so Login still returns the last user name after signing
            // out.
            settingsProvider.ClearToken();
            settingsProvider.ClearUserId();

            AuthStateChanged?.Invoke(this, new AuthStateChangedEventArgs(AuthState.NotAuthorized));
        }

        /// <summary>
        /// Posts the form to the token endpoint. A refused or failed answer gives null.
        /// </summary>
        private async Task<Token> RequestToken(Dictionary<string, string> form)
        {
            // Setting Path replaces any path of the base URI, so the request always goes to /token
            // on that host.
            var uri = new UriBuilder(UriSelector.GetUriBasedOnRunMode) { Path = TokenPath }.Uri;
            var contentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            var request = new Request<Token>(HttpMethod.Post, uri, new JsonParser<Token>(), contentType, logger)
            {
                PostContent = new FormUrlEncodedContent(form)
            };

            var response = await Execute(request);
            // The || stops at a failed response, so Result is read only on success; a successful
            // answer without an access token counts as refused.
            if (!response.IsSuccess || string.IsNullOrEmpty(response.Result.AccessToken))
            {
                return null;
            }

            var token = response.Result;
            // An answer that leaves ExpireDate at its default gets one from expires_in counted
            // from now: expires_in 3600 received at 10:00 gives 11:00.
            if (token.ExpireDate == default(DateTime))
            {
                token.ExpireDate = DateTime.Now.AddSeconds(token.ExpiresIn);
            }

            return token;
        }
    }
}
