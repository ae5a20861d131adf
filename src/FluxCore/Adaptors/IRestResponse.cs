using System.Net;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// The answer to a RestRequest. StatusCode is 0 when the server could not be reached.
    /// </summary>
    public interface IRestResponse
    {
        HttpStatusCode StatusCode { get; }
        string Content { get; }
        bool IsSuccessful { get; }
    }
}
