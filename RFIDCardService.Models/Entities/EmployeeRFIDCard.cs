using System;
using NullGuard;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// شماره کارت های کارمندان
    /// </summary>
    public class EmployeeRFIDCard : TenantEntity
    {
        #region [- Properties -]

        /// <summary>
        /// Links one card to one employee for a period; a null DisableDate means the card is still
        /// assigned.
        /// </summary>
        public int Id { get; set; }

        public int EmployeeId { get; set; }

        /// <summary>
        /// Nothing here stops the same card from appearing in several open rows at once.
        /// </summary>
        public int RFIDCardId { get; set; }

        /// <summary>
        /// تاریخ تخصیص به کاربر
        /// </summary>
        public DateTime ApplyingDate { get; set; }

        /// <summary>
        /// تاریخ غیرفعالسازی شماره کارت برای کاربر
        /// </summary>
        public DateTime? DisableDate { get; set; }

        #endregion


        #region [- Navigation Properties -]

        [AllowNull]
        public virtual Employee Employee { get; set; }

        [AllowNull]
        public virtual RFIDCard RFIDCard { get; set; }

        #endregion
    }
}
