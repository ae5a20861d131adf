/*
 * Gives raw-string access to one contents endpoint. The public Get overloads funnel into a private
 * Get that adds optional type and itemId filters, while Post, Put and Delete build their own
 * requests. Every method passes the reply's Content to the callback as it arrives, without
 * checking the status code or parsing it.
 */
using FluxCore.Adaptors;
using System;

public class GenericBackendHelper {

    private const string BaseUrl = "https://content-beta.example/";
    private const string BaseEndPoint = "/api/contents";
    private const string TYPE = "type";
    private const string ITEMID = "itemId";

    /// <summary>
    /// Created once in the constructor and shared by every request from this instance.
    /// </summary>
    public RestClient restClient;

    public GenericBackendHelper() {

        restClient = new RestClient(BaseUrl);
    }

    public void Get(Action<string> callback) {
        Get(null, callback);
    }

    public void Get(string type, Action<string> callback) {
        Get(type, null, callback);
    }

    public void Get(string type, string itemId, Action<string> callback) {

        // Resolves to the private overload because the callback comes first here.
        Get(callback, type, itemId);
    }

    private void Get(Action<string> callback, string type = null, string itemId = null) {
        var request = new RestRequest(BaseEndPoint, Method.GET);
        // Null or empty filters are left out, so Get(callback) sends no query and Get("a",
        // callback) sends only type.
        if (!string.IsNullOrEmpty(type)) {
            request.AddQueryParameter(TYPE, type);
        }

        if (!string.IsNullOrEmpty(itemId)) {
            request.AddQueryParameter(ITEMID, itemId);
        }

        restClient.ExecuteAsync(request, (IRestResponse response) => {
            callback(response.Content);
        });
    }

    public void Post(string PostBody, Action<string> callback) {
        var request = new RestRequest(BaseEndPoint, Method.POST);
        // A null body sends the request with no body at all.
        if (PostBody != null)
            request.AddParameter("application/json", PostBody, ParameterType.RequestBody);

        restClient.ExecuteAsync(request, (IRestResponse response) => {
            callback(response.Content);
        });
    }

    public void Put(string PostBody, Action<string> callback) {
        var request = new RestRequest(BaseEndPoint, Method.PUT);
        if (PostBody != null)
            request.AddParameter("application/json", PostBody, ParameterType.RequestBody);

        restClient.ExecuteAsync(request, (IRestResponse response) => {
            callback(response.Content);
        });
    }

    public void Delete(string type, string itemId, Action<string> callback) {
        var request = new RestRequest(BaseEndPoint, Method.DELETE);
        // Both keys are always added here, unlike in Get.
        request.AddQueryParameter(TYPE, type);
        request.AddQueryParameter(ITEMID, itemId);

        restClient.ExecuteAsync(request, (IRestResponse response) => {
            callback(response.Content);
        });
    }
}
