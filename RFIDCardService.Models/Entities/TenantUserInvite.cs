using System.ComponentModel.DataAnnotations;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Класс, описывающий модель приглашения пользователя в систему.
    /// </summary>
    public class TenantUserInvite : TenantEntity
    {
        /// <summary>
        /// Gets or sets the идентификатор.
        /// </summary>
        /// <value>Идентификатор.</value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>The email.</value>
        [Required]
        [StringLength(256)]
        public string Email { get; set; }
    }
}
