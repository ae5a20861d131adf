/*
 * Once the backend client is ready, requests the player's friend list. A failed request is retried
 * after each connection check period until one succeeds. The response's "friends" array is then
 * read into FriendInfo objects and the manager is marked ready.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using FluxCore.Adaptors;
using FluxCore.Social;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenject;

/// <summary>
/// The player's friends, fetched from the backend after sign-in, and the gift counters kept on the device.
/// </summary>
public class SocialInteractionManager : BaseManager<SocialInteractionManager>
{
    private const string GiftTempDataKey = "SocialGiftTempData";

    [Inject] private FluxManager _fluxManager;
    [Inject] private ConnectionManager _connectionManager;

    public List<FriendInfo> Friends { get; private set; }

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    protected override bool CanInitialize()
    {
        // Initialization also waits for the backend client to be ready, because the request path
        // needs its app user id.
        return base.CanInitialize() && _fluxManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        IRestResponse response;
        // The request repeats for as long as responses fail. Friends stays null until one
        // succeeds.
        while (!(response = _fluxManager.Request(Method.GET, "users/" + _fluxManager.GetFluxAppUID() + "/friends")).IsSuccessful)
        {
            yield return new WaitForSeconds(_connectionManager.ConnectionCheckPeriod);
        }

        Friends = new List<FriendInfo>();
        foreach (JToken friend in JObject.Parse(response.Content)["friends"])
        {
            Friends.Add(friend.ToObject<FriendInfo>());
        }

        SetManagerReady();
    }

    public void ResetGiftTempData()
    {
        // Removes only the device-stored gift entry; Friends is left as it is.
        PlayerPrefs.DeleteKey(GiftTempDataKey);
    }
}
