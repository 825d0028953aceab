using NullGuard;

namespace AccessMonitorDataManager.Infrastructure.Core.RequestSender
{
    /// <summary>
    /// Класс-хелпер для обработки ответа сервера
    /// </summary>
    /// <typeparam name="T">Тип полученного значения</typeparam>
    public class Response<T> : Response
    {
        public T Result { get; set; }

        /// <summary>
        /// For a value type such as ulong, Result is never null, so success rests on Error alone,
        /// and 0 counts as success.
        /// </summary>
        public bool IsSuccess => Error == null && Result != null;
    }

    /// <summary>
    /// Класс-хелпер для обработки ответа сервера
    /// </summary>
    public class Response
    {
        [AllowNull]
        public RequestError Error { get; set; }
    }
}
