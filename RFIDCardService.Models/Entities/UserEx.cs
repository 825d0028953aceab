using NodaTime;
using System;
using System.Security.Claims;
using System.Threading;

namespace RFIDCardService.Models.Entities
{
    /// <summary>
    /// Класс, расширяющий сущность пользователя методами, представляющими работу с нефиксированными потребительскими данными. К ним относятся: часовый пояс, язык, и т.п
    /// </summary>
    public static class UserEx
    {
        /// <summary>
        /// Возвращает часовой пояс текущего пользователя.
        /// </summary>
        /// <returns>Экземпляр класса <see cref="DateTimeZone"/></returns>
        /// <exception cref="System.ArgumentException"></exception>
        /// <exception cref="System.InvalidOperationException">
        /// claim
        /// or
        /// identity
        /// </exception>
        public static DateTimeZone GetTimeZone()
        {
            DateTimeZone result;
            // A non-claims identity or a missing OlsonDatabaseId claim throws
            // InvalidOperationException.
            if (Thread.CurrentPrincipal.Identity is ClaimsIdentity claims)
            {
                var timeZoneClaim = claims.FindFirst("OlsonDatabaseId");
                if (timeZoneClaim == null)
                    throw new InvalidOperationException("claim");
                // GetZoneOrNull returns null for an id unknown to the tzdb provider instead of
                // throwing, and that null becomes an ArgumentException.
                result = DateTimeZoneProviders.Tzdb.GetZoneOrNull(timeZoneClaim.Value);
                if (result == null)
                    throw new ArgumentException();
            }
            else
            {
                throw new InvalidOperationException("identity");
            }

            return result;
        }
    }
}
