using Microsoft.AspNet.Identity.EntityFramework;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Class ApplicationRole.
    /// Implements the <see cref="Microsoft.AspNet.Identity.EntityFramework.IdentityRole{String, ApplicationUserRole}" />
    /// </summary>
    /// <seealso cref="Microsoft.AspNet.Identity.EntityFramework.IdentityRole{String, ApplicationUserRole}" />
    public class ApplicationRole : IdentityRole<string, ApplicationUserRole>
    {
    }
}
