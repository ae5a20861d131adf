/*
 * One coroutine polls the backend without end. It waits for the flux manager, reads the period
 * setting once, then requests the player's messages each period. Each successful response replaces
 * the Messages list.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using FluxCore.Adaptors;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenject;

/// <summary>
/// Messages the backend holds for the player, fetched again every "messageSyncPeriod" seconds (a
/// backend setting) once StartMessageSync is called.
/// </summary>
public class MessageManager : BaseManager<MessageManager>
{
    private const float DefaultSyncPeriod = 60f;

    [Inject] private FluxManager _fluxManager;

    public List<JObject> Messages { get; private set; } = new List<JObject>();

    private bool _isSyncing;

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    public void StartMessageSync()
    {
        // Later calls start no second loop. Nothing shown resets the flag, so the loop lasts as
        // long as its coroutine runs.
        if (_isSyncing)
        {
            return;
        }

        _isSyncing = true;
        StartCoroutine(SyncMessages());
    }

    private IEnumerator SyncMessages()
    {
        yield return new WaitUntil(_fluxManager.IsReady);
        float period;
        // The invariant culture reads "30.5" the same on every device. A value that does not parse
        // gives 60 seconds.
        if (!float.TryParse(_fluxManager.getSettings("messageSyncPeriod", null), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out period))
        {
            period = DefaultSyncPeriod;
        }

        while (true)
        {
            IRestResponse response = _fluxManager.Request(Method.GET, "users/" + _fluxManager.GetFluxAppUID() + "/messages");
            // A failed request keeps the previous list, and the next try comes a full period
            // later.
            if (response.IsSuccessful)
            {
                Messages = JObject.Parse(response.Content)["messages"].ToObject<List<JObject>>();
            }

            yield return new WaitForSeconds(period);
        }
    }
}
