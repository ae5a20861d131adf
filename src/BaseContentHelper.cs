/*
 * Subclasses call the four protected verb methods, and each one builds a RestRequest with the
 * matching HTTP method and passes it to the shared Send. Send adds the query items and, when there
 * is a body, a JSON body. It then runs the request through ExecuteAsync on the single RestClient
 * built from BaseUrl, and the reply handler calls either callback or error.
 */
using System;
using System.Linq;
using cs;
using FluxCore.Adaptors;
using Newtonsoft.Json;

/// <summary>
/// Typed requests to the content server: the reply envelope is read as T on a status below 400,
/// anything else reaches the error callback with the reply's text. Each query item is "key=value".
/// </summary>
public class BaseContentHelper
{
    private const string BaseUrl = "https://content-beta.example";

    private readonly RestClient _restClient = new RestClient(BaseUrl);

    protected void Get<T>(string path, Action<T> callback, Action<string> error, params string[] queryList) where T : CommonResponse
    {
        Send(new RestRequest(path, Method.GET), null, callback, error, queryList);
    }

    protected void Post<T>(string path, object body, Action<T> callback, Action<string> error, params string[] queryList) where T : CommonResponse
    {
        Send(new RestRequest(path, Method.POST), body, callback, error, queryList);
    }

    protected void Put<T>(string path, object body, Action<T> callback, Action<string> error, params string[] queryList) where T : CommonResponse
    {
        Send(new RestRequest(path, Method.PUT), body, callback, error, queryList);
    }

    protected void Delete<T>(string path, Action<T> callback, Action<string> error, params string[] queryList) where T : CommonResponse
    {
        Send(new RestRequest(path, Method.DELETE), null, callback, error, queryList);
    }

    private void Send<T>(RestRequest request, object body, Action<T> callback, Action<string> error, string[] queryList)
    {
        // Each item is split at its first '=' only, so "a=b=c" becomes key "a" with value "b=c",
        // and "flag" becomes key "flag" with an empty value. With no query items the loop is
        // skipped.
        foreach (string[] pair in queryList.Select(q => q.Split(new[] { '=' }, 2)))
        {
            request.AddQueryParameter(pair[0], pair.Length > 1 ? pair[1] : string.Empty);
        }

        if (body != null)
        {
            // Get and Delete pass a null body, so their requests carry no body. Otherwise the
            // object is serialized with Newtonsoft and sent as the application/json request body.
            request.AddParameter("application/json", JsonConvert.SerializeObject(body), ParameterType.RequestBody);
        }

        _restClient.ExecuteAsync(request, response =>
        {
            // A status of 0 means no response arrived. Only statuses 1 to 399 count as success, so
            // a 3xx reply is also deserialized as T.
            if (response.StatusCode != 0 && (int) response.StatusCode < 400)
            {
                callback(JsonConvert.DeserializeObject<T>(response.Content));
            }
            else
            {
                // When no response arrived, the message names the server instead of passing on the
                // empty content.
                error(response.StatusCode == 0 ? "no connection to " + BaseUrl : response.Content);
            }
        });
    }
}
