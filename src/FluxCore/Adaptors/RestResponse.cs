using System.Net;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// What RestClient hands back for one request.
    /// </summary>
    public class RestResponse : IRestResponse
    {
        public HttpStatusCode StatusCode { get; set; }
        public string Content { get; set; }

        public bool IsSuccessful
        {
            get { return (int) StatusCode >= 200 && (int) StatusCode < 300; }
        }
    }
}
