/*
 * Declares reading, writing and clearing stored settings for user id, tenant id and token; login
 * can only be read and written, with no clear method.
 */
using System.Security;
using AccessMonitorDataManager.Infrastructure.Core.Interfaces.Dialogs;
using AccessMonitorDataManager.Models;

namespace AccessMonitorDataManager.Infrastructure.DataAccess
{
    public interface ISettingsProvider
    {
        string GetLogin();

        void SetupLogin(string user);
     

        string GetUserId();

        void SetupUserId(string userId);

        void ClearUserId();

        short GetTenantId();

        void SetupTenantId(short id);

        void ClearTenantId();
        

        Token GetToken();

        void SetupToken(Token token);

        void ClearToken();
    }
}
