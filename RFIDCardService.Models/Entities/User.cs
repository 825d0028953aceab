/*
 * Defines the ASP.NET Identity user with a string key, a soft-delete flag, a current tenant id, a
 * required time-zone id and the user's tenant links. Its two methods ask the supplied UserManager
 * for a claims identity. The bearer version also adds a TenantId claim taken from the tenant the
 * user owns.
 */
using System.Threading.Tasks;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Claims;

namespace RFIDCardService.Models.Entities
{
    public class User : IdentityUser<string, IdentityUserLogin, ApplicationUserRole, IdentityUserClaim>, IUser
    {
        public bool IsDeleted { get; set; }

        public short CurrentTenantId { get; set; }

        /// <summary>
        /// OlsonDatabaseId is required and is stored as VARCHAR with at most 50 characters.
        /// </summary>
        [Required]
        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string OlsonDatabaseId { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public virtual ICollection<UserTenant> UserTenants { get; set; } = new HashSet<UserTenant>();

        public async Task<ClaimsIdentity> GenerateCookieUserIdentityAsync(UserManager<User> manager)
        {
            return await manager.CreateIdentityAsync(this, DefaultAuthenticationTypes.ApplicationCookie);
        }

        /// <summary>
        /// The bearer identity needs UserTenants to be populated. If no link has IsOwner set, the
        /// method throws InvalidOperationException and returns no identity. If several links do,
        /// the first one in the collection supplies the TenantId claim.
        /// </summary>
        public async Task<ClaimsIdentity> GenerateExternalBearerUserIdentityAsync(UserManager<User> manager)
        {
            var userIdentity = await manager.CreateIdentityAsync(this, DefaultAuthenticationTypes.ExternalBearer);
            var owner = UserTenants.FirstOrDefault(x => x.IsOwner);
            if (owner != null)
                userIdentity.AddClaim(new Claim("TenantId", owner.TenantId.ToString()));
            else
                throw new InvalidOperationException();
            return userIdentity;
        }
    }
}
