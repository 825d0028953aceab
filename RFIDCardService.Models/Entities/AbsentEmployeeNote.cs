using System;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Class AbsentEmployeeNote.
    /// Implements the <see cref="RFIDCardService.Models.Entities.TenantEntity" />
    /// </summary>
    /// <seealso cref="RFIDCardService.Models.Entities.TenantEntity" />
    public class AbsentEmployeeNote : TenantEntity
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets to whom.
        /// </summary>
        /// <value>To whom.</value>
        public Employee ToWhom { get; set; }

        /// <summary>
        /// Gets or sets to whom identifier.
        /// </summary>
        /// <value>To whom identifier.</value>
        public int ToWhomId { get; set; }

        /// <summary>
        /// Gets or sets the created by identifier.
        /// </summary>
        /// <value>The created by identifier.</value>
        public string CreatedById { get; set; }

        /// <summary>
        /// Gets or sets the created by.
        /// </summary>
        /// <value>The created by.</value>
        public User CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the created at.
        /// </summary>
        /// <value>The created at.</value>
        public DateTime CreatedAt { get; set; }
    }
}
