/*
 * Describes one HTTP call and performs it. The base Request holds the method, address, content
 * type, logger and, for GET, the query parameters; Request<T> adds a response parser and extra
 * headers. SetupRequest builds an HttpRequestMessage from that state, sends it through a new
 * HttpClient with optional delegating handlers, and hands a successful body to the parser.
 * Failures during sending are returned as a Response<T> whose Error is set: HTTP status,
 * cancellation or timeout, network, or any other exception. Parameters and PostContent must be set
 * before SetupRequest is called, because it reads them only while building the message.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using AccessMonitorDataManager.Infrastructure.Core.Interfaces;
using NullGuard;

namespace AccessMonitorDataManager.Infrastructure.Core.RequestSender
{
    /// <summary>
    /// Holds the request description used by SetupRequest; AddParameter has a collection to add to
    /// only when the method is GET.
    /// </summary>
    public class Request
    {
       

        /// <summary>
        /// Created only by the constructor for GET and otherwise null; SetupRequest merges it into
        /// the query string of the address.
        /// </summary>
        internal readonly NameValueCollection parameters;
        /// <summary>
        /// Fixed at construction; SetupRequest accepts only GET and POST and throws
        /// NotSupportedException for any other method.
        /// </summary>
        internal readonly HttpMethod httpMethod;
        internal Uri uri;

        /// <summary>
        /// Set only by the constructors that take it; for POST it replaces the Content-Type header
        /// of PostContent.
        /// </summary>
        internal MediaTypeHeaderValue contentType;
        /// <summary>
        /// Used by SetupRequest to record each exception that it turns into a RequestError.
        /// </summary>
        internal ILogger logger;
       

        /// <summary>
        /// Body for POST requests; SetupRequest sets its content type and sends it, and ignores it
        /// for GET.
        /// </summary>
        [AllowNull]
        public HttpContent PostContent { get; set; }

        /// <summary>
        /// Every public constructor chains here, so the parameter collection exists exactly when
        /// the method is GET.
        /// </summary>
        private Request(HttpMethod httpMethod, ILogger logger)
        {
            this.logger = logger;
            this.httpMethod = httpMethod;
            if (this.httpMethod == HttpMethod.Get)
            {
                parameters = new NameValueCollection();
            }
        }

        /// <summary>
        /// Конструктор запроса с указанным ссылкой и типом запроса
        /// </summary>
        /// <param name="httpMethod">Используемый тип запроса</param>
        /// <param name="uri">Ссылка запроса</param>
        /// <param name="logger">Класс логгера</param>
        public Request(HttpMethod httpMethod, Uri uri, ILogger logger) : this(httpMethod, logger)
        {
            this.uri = uri;
          
        }

        /// <summary>
        /// Adds the content type that POST bodies are sent with on top of the address constructor.
        /// </summary>
        public Request(HttpMethod httpMethod, Uri uri, MediaTypeHeaderValue contentType, ILogger logger) :
            this(httpMethod, uri, logger)
        {
            this.contentType = contentType;
        }


        /// <summary>
        /// Добавляет параметр к запросу
        /// </summary>
        public void AddParameter(string key, string value)
        {
            // Keys and values are kept as given and URL-encoded when SetupRequest rebuilds the
            // query string.
            parameters.Add(key, value);
        }
    }

    /// <summary>
    /// Adds the parser that turns a successful response body into a Response&lt;T&gt;, plus
    /// optional extra headers, and performs the call.
    /// </summary>
    public class Request<T> : Request
    {
        private readonly Parser<T> parser;

        /// <summary>
        /// Null when not passed; each pair is added to the request headers before sending.
        /// </summary>
        [AllowNull]
        public Dictionary<string, string> HeaderParameters { get; private set; }

        /// <summary>
        /// Конструктор запроса с указанным ссылкой и типом запроса и парсером ответа
        /// </summary>
        /// <param name="httpMethod">Используемый тип запроса</param>
        /// <param name="uri">Ссылка запроса</param>
        /// <param name="parser">Парсер ответа</param>
        /// <param name="logger">Класс логгера</param>
        public Request(HttpMethod httpMethod, Uri uri, Parser<T> parser,  ILogger logger, Dictionary<string, string> headerParameters = null ) : base(httpMethod, uri, logger)
        {
            this.parser = parser;
            HeaderParameters = headerParameters;
        }

        public Request(HttpMethod httpMethod, Uri uri, Parser<T> parser, MediaTypeHeaderValue contentType, ILogger logger, Dictionary<string, string> headerParameters = null) : base(httpMethod, uri, contentType, logger)
        {
            this.parser = parser;
            HeaderParameters = headerParameters;
        }
        
        /// <summary>
        /// Отправляет запрос и получает ответ
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0",
            Justification = "Validated by Guard")]
        public virtual async Task<Response<T>> SetupRequest(params DelegatingHandler[] handlers)
        {
            // Returned as is on error paths, where only its Error is filled; on success it is
            // replaced by the parser's result.
            var response = new Response<T>();

            using (var request = new HttpRequestMessage())
            {
                // A new handler and client are created for every call and disposed when it ends.
                using (var httpHandler = new HttpClientHandler())
                {
                    // Lets the handler unpack gzip or deflate bodies before the parser reads them
                    // as text.
                    httpHandler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                    // The delegating handlers are chained in front of httpHandler, the first one
                    // in the array being the outermost.
                    using (var httpClient = HttpClientFactory.Create(httpHandler, handlers))
                    {
                        // When the 60 seconds run out, the send ends with a TaskCanceledException,
                        // reported below as ErrorType.TaskCanceled.
                        httpClient.Timeout = TimeSpan.FromSeconds(60);

                        request.Method = httpMethod;
                        if (httpMethod == HttpMethod.Get)
                        {
                            // Merges the address's own query with the added parameters: a query
                            // a=1 plus AddParameter("b", "2") is sent as a=1&b=2, and a repeated
                            // key is kept twice, not replaced.
                            var uriBuilder = new UriBuilder(uri);

                            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
                            query.Add(parameters);
                            uriBuilder.Query = query.ToString();
                            request.RequestUri = uriBuilder.Uri;
                        }
                        else if (httpMethod == HttpMethod.Post)
                        {
                            request.RequestUri = uri;
                            // PostContent must be set for POST because its headers are written on
                            // the next line.
                            request.Content = PostContent;
                            request.Content.Headers.ContentType = contentType;
                        }
                        else
                        {
                            // Thrown before the try block, so the caller receives this exception
                            // instead of a RequestError.
                            throw new NotSupportedException($"{nameof(httpMethod)} {httpMethod.Method}");
                        }

                        // Headers are added outside the try block, so a name that Headers.Add
                        // rejects throws to the caller.
                        if (HeaderParameters != null && HeaderParameters.Any())
                        {
                            foreach (var pair in HeaderParameters)
                            {
                                request.Headers.Add(pair.Key, pair.Value);
                            }
                        }

                        try
                        {
                            using (var httpResponse = await httpClient.SendAsync(request))
                            {
                                // A null response is reported as an Unknown error without a status
                                // code.
                                if (httpResponse != null)
                                {
                                    // A non-success status, or a response without content, becomes
                                    // an Unknown error carrying the HTTP status code, and the body
                                    // is not read.
                                    if (httpResponse.IsSuccessStatusCode && httpResponse.Content != null)
                                    {
                                        var httpContent = await httpResponse.Content.ReadAsStringAsync();
                                        // The parser's Response<T> replaces the one built above,
                                        // so the parser alone decides Result and Error; IsSuccess
                                        // then needs no Error and a non-null Result.
                                        response = parser.Parse(httpContent);
                                    }
                                    else
                                    {
                                        response.Error = new RequestError()
                                        {
                                            ErrorType = ErrorType.Unknown,
                                            ErrorCode = httpResponse.StatusCode
                                        };
                                    }
                                }
                                else
                                {
                                    response.Error = new RequestError()
                                    {
                                        ErrorType = ErrorType.Unknown
                                    };
                                }
                            }
                        }
                        catch (TaskCanceledException ex)
                        {
                            // The 60-second timeout set above also ends up here.
                            logger.Error(ex);
                            response.Error = new RequestError()
                            {
                                ErrorType = ErrorType.TaskCanceled,
                                Message = ex.Message
                            };
                        }
                        catch (HttpRequestException ex)
                        {
                            // Raised by HttpClient for failures such as an unreachable host or a
                            // broken connection.
                            logger.Error(ex);
                            response.Error = new RequestError()
                            {
                                ErrorType = ErrorType.Network,
                                Message = ex.Message
                            };
                        }
                        catch (Exception exception)
                        {
                            // Any other exception, including one thrown while reading the body or
                            // by the parser, is reported as ErrorType.Parsing.
                            logger.Error(exception);
                            response.Error = new RequestError()
                            {
                                ErrorType = ErrorType.Parsing,
                                Message = exception.Message
                            };
                        }
                    }
                   
                }
            }

            return response;
        }
       
    
    }
}
