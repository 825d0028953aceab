using NodaTime;
using NodaTime.Calendars;
using RFIDCardService.Models.Entities;
using RFIDCardService.Resources;
using System;

namespace RFIDCardService.Models.Extentions
{
    /// <summary>
    /// Модуль типа <see cref="DateTime"/>, который расширяет его функционал методами, используемыми при работе с нефиксированными данными(пример:часовой пояс, язык пользователя)
    /// </summary>
    public static class DateTimeExtentions
    {
        /// <summary>
        /// Переводит время UTC в часовой пояс пользователя и возвращает его строковое представление.
        /// </summary>
        /// <param name="dt">Время UTC.</param>
        /// <returns>Строковое представление времени пользователя.</returns>
        public static string ToClientTime(this DateTime dt)
        {
            var timeZone = UserEx.GetTimeZone();
            // The kind is forced to Utc whatever it was, so a Local or Unspecified value is read
            // as UTC. Instant.FromDateTimeUtc accepts only the Utc kind.
            dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
            var zonedDateTime = Instant.FromDateTimeUtc(dt).InZone(timeZone);

            // The string is formatted with the current thread culture.
            return zonedDateTime.ToDateTimeUnspecified().ToString();
        }

        /// <summary>
        /// Переводит время UTC в часовой пояс пользователя.
        /// </summary>
        /// <param name="dt">Время UTC.</param>
        /// <returns>Время пользователя.</returns>
        public static DateTime ToClientDateTime(this DateTime dt)
        {
            var timeZone = UserEx.GetTimeZone();
            dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
            var zonedDateTime = Instant.FromDateTimeUtc(dt).InZone(timeZone);

            // The result has Unspecified kind and holds the user's wall-clock time, so converting
            // it again would shift it twice.
            return zonedDateTime.ToDateTimeUnspecified();
        }
    }
}
