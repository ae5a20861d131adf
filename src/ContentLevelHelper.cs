/*
 * Level create, read, update and delete calls over the base content helper. Each method picks the
 * typed response envelope, forwards the error callback and query strings untouched, and hands the
 * caller only the envelope's data, or its message for Delete.
 */
using FluxCore.Adaptors;
using cs;

public class ContentLevelHelper : BaseContentHelper {

    private const string BaseEndPoint = "/editor/levels";
    
    /// <summary>
    /// Id-based calls append the id as a path segment, so id 7 targets BaseEndPoint followed by /7.
    /// </summary>
    public void Get(int id, System.Action<Level> callback, System.Action<string> error, params string[] queryList) {
        Get<LevelResponse>($"{BaseEndPoint}/{id}", (LevelResponse lr) => {
            callback(lr.data);
        }, error, queryList);
    }


    /// <summary>
    /// Lists the levels the endpoint returns for the given query strings.
    /// </summary>
    public void Get(System.Action<System.Collections.Generic.List<Level>> callback, System.Action<string> error, params string[] queryList) {
        Get<LevelListResponse>(BaseEndPoint, (LevelListResponse lr) => {
            callback(lr.data);
        }, error, queryList);
    }


    public void Post(Level PostBody, System.Action<Level> callback, System.Action<string> error, params string[] queryList) {
        Post<LevelResponse>(BaseEndPoint, PostBody, (LevelResponse lr) => {
            callback(lr.data);
        }, error, queryList);
    }
    
    public void Put(int id, Level PostBody, System.Action<Level> callback, System.Action<string> error, params string[] queryList) {
        Put<LevelResponse>($"{BaseEndPoint}/{id}", PostBody, (LevelResponse levelResponse) => {
            callback(levelResponse.data);
        }, error, queryList);
    }

    /// <summary>
    /// A successful delete yields the response's message text rather than a Level.
    /// </summary>
    public void Delete(int id, System.Action<string> callback, System.Action<string> error, params string[] queryList) {
        Delete<CommonResponse>($"{BaseEndPoint}/{id}", (CommonResponse lr) => {
            callback(lr.message);
        }, error, queryList);
    }


}
