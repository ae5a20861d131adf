namespace FluxCore.Adaptors
{
    /// <summary>
    /// HTTP verb of a RestRequest.
    /// </summary>
    public enum Method
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
