/*
 * Reads numeric defaults from a JSON text asset into a dictionary, and starts only once the Flux
 * manager is ready. Each lookup asks the backend settings first. It falls back to the local
 * default only when the remote value is absent or does not parse as a number, and to the caller's
 * default when neither has the key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using com.calnero.managers;
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

/// <summary>
/// Game tuning values: the defaults of Resources/GameConfiguration, each overridden by the backend
/// setting of the same key once Flux has signed in.
/// </summary>
public class GameConfigurationManager : BaseManager<GameConfigurationManager>
{
    private const string ConfigurationPath = "GameConfiguration";

    [Inject] private FluxManager _fluxManager;

    private Dictionary<string, double> _defaults = new Dictionary<string, double>();

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    protected override bool CanInitialize()
    {
        return _fluxManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<TextAsset>(ConfigurationPath, asset =>
        {
            _defaults = JsonConvert.DeserializeObject<Dictionary<string, double>>(asset.text);
        });

        while (IsWaitingAnyAsset())
            yield return null;

        SetManagerReady();
    }

    public int GetIntConfiguration(string key, int defaultValue = 0)
    {
        double value;
        // The cast truncates toward zero, so a stored 2.9 gives 2 and -2.9 gives -2.
        return TryGetValue(key, out value) ? (int) value : defaultValue;
    }

    public float GetFloatConfiguration(string key, float defaultValue = 0f)
    {
        double value;
        return TryGetValue(key, out value) ? (float) value : defaultValue;
    }

    private bool TryGetValue(string key, out double value)
    {
        string remote = _fluxManager.getSettings(key, null);
        // The invariant culture makes "1.5" parse the same under any device locale;
        // NumberStyles.Float accepts signs, decimals and exponents but not thousands separators,
        // so "1,000" falls back to the default.
        if (remote != null && double.TryParse(remote, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return true;

        return _defaults.TryGetValue(key, out value);
    }
}
