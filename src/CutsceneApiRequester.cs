/*
 * Creates, lists, looks up, updates and deletes cutscenes against one endpoint. Each call builds a
 * RestRequest, serializes any body with Newtonsoft.Json and runs it asynchronously on one shared
 * client. Every reply goes through the same status check, then either the CutsceneResponse or
 * CutsceneListResponse envelope is deserialized and its data is passed to onSucces, or the raw
 * reply text is passed to onError. Nothing is cached between calls.
 */
using System.Collections.Generic;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using cs;

/// <summary>
/// Talks to the cutscene editor endpoint directly with its own RestClient. Any reply with a status
/// below 400 counts as success, so a 3xx reply is also deserialized as a success body.
/// </summary>
public class CutsceneApiRequester {

    private const string BasePath = "https://content-beta.example";
    private const string ApiPath = "/editor/cutscenes";
    /// <summary>
    /// One client bound to BasePath serves every request from this instance; ApiPath is appended
    /// per request.
    /// </summary>
    private RestClient _restClient = new RestClient(BasePath);

    public void Create(CutsceneData cutsceneData, System.Action<CutsceneData> onSucces, System.Action<string> onError) {
        var request = new RestRequest(ApiPath, Method.POST);
        // The whole object is sent as the JSON body, including whatever id it already carries.
        request.AddParameter("application/json", JsonConvert.SerializeObject(cutsceneData), ParameterType.RequestBody);

        _restClient.realExecuteAsync(request, int.MaxValue, (IRestResponse response) => {
            // A StatusCode of 0 counts as failure alongside codes 400 and up, so onError then gets
            // whatever Content the reply holds.
            if (response.StatusCode != 0 && (int) response.StatusCode < 400) {
                onSucces(JsonConvert.DeserializeObject<CutsceneResponse>(response.Content).data);
            }
            else {
                onError(response.Content);
            }
        });
    }

    public void Read(System.Action<List<CutsceneData>> onSucces, System.Action<string> onError) {
        var request = new RestRequest(ApiPath, Method.GET);
        _restClient.realExecuteAsync(request, int.MaxValue, (IRestResponse response) => {
            if (response.StatusCode != 0 && (int) response.StatusCode < 400) {
                onSucces(JsonConvert.DeserializeObject<CutsceneListResponse>(response.Content).data);
            }
            else {
                onError(response.Content);
            }
        });
    }

    /// <summary>
    /// Filters by one query key and value but hands back only the first match; an empty result list
    /// reaches onError.
    /// </summary>
    public void Read(string key, string value, System.Action<CutsceneData> onSucces, System.Action<string> onError) {
        var request = new RestRequest(ApiPath, Method.GET);
        // Only one filter pair is sent; more filters would need more AddQueryParameter calls.
        request.AddQueryParameter(key,value);
        _restClient.realExecuteAsync(request, int.MaxValue, (IRestResponse response) => {
            if (response.StatusCode != 0 && (int) response.StatusCode < 400) {
                var list = JsonConvert.DeserializeObject<CutsceneListResponse>(response.Content).data;
                if (list.Count > 0) {
                    onSucces(list[0]);
                }
                else {
                    onError(response.Content);
                }
            }
            else {
                onError(response.Content);
            }
        });
    }


    public void Update(CutsceneData cutsceneData, System.Action<CutsceneData> onSucces, System.Action<string> onError) {
        // The target path comes from cutsceneData.id, so the object must carry the id of an
        // existing cutscene.
        var request = new RestRequest($"{ApiPath}/{cutsceneData.id}", Method.PUT);
        request.AddParameter("application/json", JsonConvert.SerializeObject(cutsceneData), ParameterType.RequestBody);

        _restClient.realExecuteAsync(request, int.MaxValue, (IRestResponse response) => {
            if (response.StatusCode != 0 && (int) response.StatusCode < 400) {
                onSucces(JsonConvert.DeserializeObject<CutsceneResponse>(response.Content).data);
            }
            else {
                onError(response.Content);
            }
        });
    }

    public void Delete(int id, System.Action<CutsceneData> onSucces, System.Action<string> onError) {
        var request = new RestRequest($"{ApiPath}/{id}", Method.DELETE);

        _restClient.realExecuteAsync(request, int.MaxValue, (IRestResponse response) => {
            if (response.StatusCode != 0 && (int) response.StatusCode < 400) {
                // A successful delete is still read as a single-cutscene envelope, and its data is
                // passed on.
                onSucces(JsonConvert.DeserializeObject<CutsceneResponse>(response.Content).data);
            }
            else {
                onError(response.Content);
            }
        });
    }
}

/// <summary>
/// Envelope for one cutscene; Newtonsoft.Json fills data from the reply's data field, and
/// CommonResponse supplies the shared fields.
/// </summary>
public class CutsceneResponse : CommonResponse {

    public CutsceneData data;
}

/// <summary>
/// The same envelope with a list, used by both Read overloads.
/// </summary>
public class CutsceneListResponse : CommonResponse {

    public List<CutsceneData> data;
}
