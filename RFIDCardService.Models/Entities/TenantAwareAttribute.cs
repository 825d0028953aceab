using System;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Marks an entity whose rows belong to one tenant and names the property that holds the
    /// tenant id. Derived entities inherit the mark.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TenantAwareAttribute : Attribute
    {
        public TenantAwareAttribute(string tenantIdPropertyName)
        {
            TenantIdPropertyName = tenantIdPropertyName;
        }

        public string TenantIdPropertyName { get; }
    }
}
