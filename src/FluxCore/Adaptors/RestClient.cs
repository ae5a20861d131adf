/*
 * Sends HTTP requests relative to one base URL through a single shared HttpClient, blocking on
 * Send so each call returns with the answer already read into a RestResponse. ExecuteAsync and
 * realExecuteAsync run Execute and hand its result to the callback before returning. Network
 * failures and timeouts come back as a StatusCode of 0 rather than as exceptions. Every call,
 * failed or not, adds to a request count and a total elapsed time, which averageResponseTime
 * divides.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// HTTP client for a base URL. Requests block until answered, so callbacks run before the call
    /// returns, inside the frame that made it. Counts its requests and their response times.
    /// </summary>
    public class RestClient
    {
        /// <summary>
        /// Milliseconds, used by ExecuteAsync and as the default for Execute.
        /// </summary>
        private const int DefaultTimeout = 10000;

        /// <summary>
        /// Shared by every RestClient; its own timeout is infinite, so only the per-request
        /// CancellationTokenSource in Execute limits how long a call waits.
        /// </summary>
        private static readonly HttpClient Http =
            new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        private readonly Uri _baseUri;
        private int _requestCount;
        private double _totalResponseTime;

        public RestClient(string baseUrl)
        {
            _baseUri = new Uri(FluxSettings.Resolve(baseUrl).TrimEnd('/') + "/");
        }

        public IRestResponse Execute(RestRequest request, int timeout = DefaultTimeout)
        {
            var message = new HttpRequestMessage(new HttpMethod(request.Method.ToString()), new Uri(_baseUri, request.PathAndQuery));
            if (request.Body != null)
            {
                // Falls back to JSON when the request names no content type.
                message.Content = new StringContent(request.Body, Encoding.UTF8, request.ContentType ?? "application/json");
            }

            var response = new RestResponse();
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                // Cancels Send after timeout milliseconds, which surfaces as an
                // OperationCanceledException caught below.
                using (var cancel = new CancellationTokenSource(timeout))
                using (HttpResponseMessage answer = Http.Send(message, cancel.Token))
                using (var reader = new StreamReader(answer.Content.ReadAsStream()))
                {
                    response.StatusCode = answer.StatusCode;
                    response.Content = reader.ReadToEnd();
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is IOException)
            {
                // Zero marks "no answer"; Content stays null, and FluxManager.Request reports a
                // connection loss for it.
                response.StatusCode = 0;
            }

            // Counted even after a failure, so a timed-out request adds about the full timeout
            // (10000 ms by default) to the total.
            _requestCount++;
            _totalResponseTime += watch.Elapsed.TotalMilliseconds;
            return response;
        }

        public void ExecuteAsync(RestRequest request, Action<IRestResponse> callback)
        {
            realExecuteAsync(request, DefaultTimeout, callback);
        }

        public void realExecuteAsync(RestRequest request, int timeout, Action<IRestResponse> callback)
        {
            callback(Execute(request, timeout));
        }

        public int requestCount()
        {
            return _requestCount;
        }

        /// <summary>
        /// Mean time in milliseconds from sending a request to its answer (0 before any request).
        /// </summary>
        public double averageResponseTime()
        {
            // Example: three requests taking 100, 150 and 200 ms give 450 / 3 = 150.
            return _requestCount == 0 ? 0 : _totalResponseTime / _requestCount;
        }
    }
}
