using RFIDCardService.Models.Entities;
using System;

namespace RFIDCardService.Models.Reports
{
    /// <summary>
    /// Class AbsentEmployeeNoteViewModel.
    /// </summary>
    public class AbsentEmployeeNoteViewModel
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets to whom identifier.
        /// </summary>
        /// <value>To whom identifier.</value>
        public int ToWhomId { get; set; }

        /// <summary>
        /// Gets or sets the created at.
        /// </summary>
        /// <value>The created at.</value>
        public long CreatedAt { get; set; }

        /// <summary>
        /// Gets or sets the created by identifier.
        /// </summary>
        /// <value>The created by identifier.</value>
        public string CreatedById { get; set; }

        /// <summary>
        /// Converts this instance to an entity.
        /// </summary>
        /// <returns>Entities.AbsentEmployeeNote.</returns>
        public AbsentEmployeeNote To()
        {
            // CreatedAt arrives as a tick count and is rebuilt with DateTimeKind.Unspecified, so a
            // negative or too large count throws. TenantId is not assigned here because its setter
            // on TenantEntity is private.
            return new AbsentEmployeeNote()
            {
                CreatedAt = new DateTime(CreatedAt),
                ToWhomId = ToWhomId,
                Text = Text,
                CreatedById = CreatedById,
            };
        }
    }
}
