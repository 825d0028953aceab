// Stand-in for the ASP.NET Identity types that RFIDCardService.Models' User and roles derive from
// or call (served by no registry). A plain sign-in stand-in: CreateIdentityAsync gives a
// ClaimsIdentity of the given authentication type carrying the user's id and name.
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public interface IUser
    {
        string Id { get; }

        string UserName { get; set; }
    }

    public static class DefaultAuthenticationTypes
    {
        public const string ApplicationCookie = "ApplicationCookie";

        public const string ExternalBearer = "Bearer";
    }

    public class UserManager<TUser> where TUser : class, IUser
    {
        public virtual Task<ClaimsIdentity> CreateIdentityAsync(TUser user, string authenticationType)
        {
            var identity = new ClaimsIdentity(authenticationType, ClaimTypes.Name, ClaimTypes.Role);
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, user.Id));
            identity.AddClaim(new Claim(ClaimTypes.Name, user.UserName));
            return Task.FromResult(identity);
        }
    }
}

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUser<TKey, TLogin, TRole, TClaim>
    {
        public virtual TKey Id { get; set; }

        public virtual string UserName { get; set; }
    }

    public class IdentityUserLogin
    {
    }

    public class IdentityUserClaim
    {
    }

    public class IdentityUserRole
    {
    }

    public class IdentityRole<TKey, TUserRole>
    {
    }
}
