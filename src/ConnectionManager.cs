using System.Collections;
using com.calnero.managers;
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;

/// <summary>
/// Checks the backend every ConnectionCheckPeriod seconds from the first frame on and reports each
/// failed check as a connection loss. The Flux services also retry at this period.
/// </summary>
public class ConnectionManager : BaseManager<ConnectionManager>
{
    public float ConnectionCheckPeriod = 5f;

    private RestClient _client;

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    protected override IEnumerator InitializeManager()
    {
        _client = new RestClient(FluxSettings.ServerUrl);
        SetManagerReady();
        StartCoroutine(CheckConnection());
        yield break;
    }

    private IEnumerator CheckConnection()
    {
        yield return null;
        while (true)
        {
            if (_client.Execute(new RestRequest("status", Method.GET)).StatusCode == 0)
            {
                ServerStatusHandler.NotifyConnectionLoss();
            }

            yield return new WaitForSeconds(ConnectionCheckPeriod);
        }
    }
}
