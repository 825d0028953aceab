/*
 * Data holder for a hub: a short tenant id, tenant name and an IsOwner flag.
 */
using NullGuard;

namespace AccessMonitorDataManager.Models
{
    [NullGuard(ValidationFlags.AllPublic)]
    public class Hub
    {
        public bool IsOwner { get; set; }
        public short TenantId { get; set; }
        public string TenantName { get; set; }
    }
}
