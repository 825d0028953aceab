/*
 * Checks the claim-reading helpers. TenantEx.GetTenantId and UserEx.GetTimeZone read the TenantId
 * and OlsonDatabaseId claims from Thread.CurrentPrincipal, and ToClientDateTime and ToClientTime
 * convert through that zone. A missing claim throws InvalidOperationException and an unknown zone
 * id throws ArgumentException. GenerateExternalBearerUserIdentityAsync must give an ExternalBearer
 * identity whose TenantId claim is the owner tenant's id, and must throw when no tenant is marked
 * owner. PrincipalScope swaps the thread principal and restores it on Dispose, so each using block
 * must close before the next one opens.
 */
using System;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using RFIDCardService.Models.Entities;
using RFIDCardService.Models.Extentions;
using Xunit;

namespace AccessMonitorDataManager.Models.Tests
{
    public class ClaimsTests
    {
        [Fact]
        public void TenantZoneAndClientTimeComeFromThePrincipalsClaims()
        {
            using (new PrincipalScope(new Claim("TenantId", "12"), new Claim("OlsonDatabaseId", "Europe/Berlin")))
            {
                // Berlin is UTC+2 in July; a Local value is read as UTC.
                var client = new DateTime(2021, 7, 1, 10, 0, 0, DateTimeKind.Local).ToClientDateTime();

                Assert.Equal(12, TenantEx.GetTenantId());
                Assert.Equal("Europe/Berlin", UserEx.GetTimeZone().Id);
                // 10:00 read as UTC plus two hours gives 12:00, with the kind cleared.
                Assert.Equal(new DateTime(2021, 7, 1, 12, 0, 0), client);
                Assert.Equal(DateTimeKind.Unspecified, client.Kind);
                // ToClientTime gives the string form of the same converted value.
                Assert.Equal(client.ToString(), new DateTime(2021, 7, 1, 10, 0, 0).ToClientTime());
            }
        }

        [Fact]
        public void PrincipalWithoutTheClaimThrows()
        {
            using (new PrincipalScope(new Claim("UserId", "u1")))
            {
                Assert.Throws<InvalidOperationException>(() => TenantEx.GetTenantId());
                Assert.Throws<InvalidOperationException>(() => UserEx.GetTimeZone());
                Assert.Throws<InvalidOperationException>(() => DateTime.UtcNow.ToClientDateTime());
            }

            using (new PrincipalScope(new Claim("OlsonDatabaseId", "Nowhere/Unknown")))
            {
                Assert.Throws<ArgumentException>(() => UserEx.GetTimeZone());
            }
        }

        [Fact]
        public async Task BearerIdentityCarriesTheOwnersTenant()
        {
            var user = new User { Id = "u1", UserName = "ann" };
            user.UserTenants.Add(new UserTenant { TenantId = 3 });
            // Tenant 3 comes first but is not the owner, so the claim must come from tenant 5 and
            // not from the first entry.
            user.UserTenants.Add(new UserTenant { TenantId = 5, IsOwner = true });

            var identity = await user.GenerateExternalBearerUserIdentityAsync(new UserManager<User>());

            Assert.Equal(DefaultAuthenticationTypes.ExternalBearer, identity.AuthenticationType);
            Assert.Equal("5", identity.FindFirst("TenantId").Value);
        }

        [Fact]
        public async Task BearerIdentityWithoutOwnerThrows()
        {
            var user = new User { Id = "u1", UserName = "ann" };
            user.UserTenants.Add(new UserTenant { TenantId = 3 });

            await Assert.ThrowsAsync<InvalidOperationException>(
                () => user.GenerateExternalBearerUserIdentityAsync(new UserManager<User>()));
        }
    }

    /// <summary>
    /// Sets the thread principal to a claims identity for the length of a using block.
    /// </summary>
    internal sealed class PrincipalScope : IDisposable
    {
        /// <summary>
        /// The field initializer captures the principal before the constructor replaces it, which
        /// is what lets Dispose put the old one back.
        /// </summary>
        private readonly IPrincipal previous = Thread.CurrentPrincipal;

        public PrincipalScope(params Claim[] claims)
        {
            Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(claims, "Test"));
        }

        public void Dispose()
        {
            Thread.CurrentPrincipal = previous;
        }
    }
}
