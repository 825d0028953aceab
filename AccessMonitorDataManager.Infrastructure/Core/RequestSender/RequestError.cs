/*
 * Describes why a request failed: a category, the HTTP status when a response arrived, and the
 * caught exception's message.
 */
using System.Net;

namespace AccessMonitorDataManager.Infrastructure.Core.RequestSender
{
    public enum ErrorType
    {
        Unknown,
        Network,
        FileSystem,
        Parsing,
        Authentication,
        NotModified,
        TaskCanceled,
    }

    public class RequestError
    {
  
        public ErrorType ErrorType { get; set; }

        public HttpStatusCode ErrorCode { get; set; }

        public string Message { get; set; }
    }
}
