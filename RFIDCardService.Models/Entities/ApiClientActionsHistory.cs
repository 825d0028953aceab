/*
 * Entity Framework entity derived from TenantEntity in which each row records one action taken on
 * an API client. It stores which client, which ClientActionType, when the action happened and the
 * user name. The ApiClient navigation is resolved through the ApiClientId foreign key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using NullGuard;
using RFIDCardService.Resources;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// تاریخچه عملکردهای انجام شده بر روی کلاینت های وب سرویس
    /// </summary>
    public class ApiClientActionsHistory : TenantEntity
    {
        [Key]
        [Column(Order = 0)]
        public int Id { get; set; }

        [ForeignKey("ApiClient")]
        [Column(Order = 1)]
        public Guid ApiClientId { get; set; }

        /// <summary>
        /// The value is persisted as tinyint, and validation limits it to values 0 through 4, with
        /// the message taken from CommonResources.
        /// </summary>
        [EnumDataType(typeof(ClientActionType))]
        [Range(0, 4, ErrorMessageResourceName = "TheFieldMustBeBetweenRangePattern", ErrorMessageResourceType = typeof(CommonResources))]
        [Column(TypeName = "tinyint")]
        public ClientActionType ClientAction { get; set; }

        /// <summary>
        /// تاریخ عملکرد انجام شده
        /// </summary>
        public DateTime Date { get; set; }
        public string UserName { get; set; }



        #region [- Navigation Properties -]

        [AllowNull]
        public virtual ApiClient ApiClient { get; set; }
        #endregion
    }
}
