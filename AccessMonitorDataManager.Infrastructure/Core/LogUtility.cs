using System;
using System.Text;

namespace AccessMonitorDataManager.Infrastructure.Core
{
    /// <summary>
    /// Turns an exception into log text: type, message and stack trace, then the same for each
    /// inner exception.
    /// </summary>
    public static class LogUtility
    {
        public static string BuildExceptionMessage(Exception x)
        {
            var message = new StringBuilder();

            for (var exception = x; exception != null; exception = exception.InnerException)
            {
                if (exception != x)
                {
                    message.AppendLine("Inner exception:");
                }

                message.AppendLine($"{exception.GetType().FullName}: {exception.Message}");
                message.AppendLine(exception.StackTrace);
            }

            return message.ToString();
        }
    }
}
