/*
 * Declares sign-in by login and SecureString password, token refresh, logout, the current login
 * and token, and an event for authorization-state changes.
 */
using System.Security;
using System.Threading.Tasks;
using AccessMonitorDataManager.Models;
using System;
using AccessMonitorDataManager.Models.EventArgs;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    public interface IAuthorizeService
    {
        event EventHandler<AuthStateChangedEventArgs> AuthStateChanged;

        Task<bool> Authorize(string login, SecureString password);
        Task<bool> RefreshTokenIfExpired();
        bool IsAuthorized { get; }

        string Login { get; }

        Token ActiveToken { get; }

        void LogOut();
    }
}
