using System.Collections.Generic;

namespace RFIDCardService.Models.NotificationModels
{
    /// <summary>
    /// Модель сообщения уведомления.
    /// </summary>
    public class NotificationMessage
    {
        /// <summary>
        /// Gets or sets the тема.
        /// </summary>
        /// <value>Тема.</value>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the отправитель.
        /// </summary>
        /// <value>Отправитель.</value>
        public string From { get; set; }

        /// <summary>
        /// Gets or sets the текст.
        /// </summary>
        /// <value>Текст.</value>
        public string Body { get; set; }

        /// <summary>
        /// Gets or sets to.
        /// </summary>
        /// <value>To.</value>
        public IEnumerable<string> To { get; set; }
    }
}
