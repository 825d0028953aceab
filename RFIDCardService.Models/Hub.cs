/*
 * Tenant id and name plus an ownership flag, all settable.
 */
using System;
using System.Web;
using RFIDCardService.Models.Entities;

namespace RFIDCardService.Models
{
    public class Hub
    {
        public bool IsOwner { get; set; }
        public Int16 TenantId { get; set; }
        public string TenantName { get; set; }
    }
}
