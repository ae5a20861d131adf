/*
 * Keeps the player's level in the "Common" flux data, with a pending level stored under a
 * PlayerPrefs key. Initialization waits until the data manager is ready, loads the Common data and
 * calls Submit. IncreaseAndCommitLevel writes only to PlayerPrefs. Submit later copies a stored
 * value into the flux data through Sync when it is higher, and then deletes the key.
 */
using System;
using UnityEngine;
using com.calnero.managers;
using FluxCore.DataGenerator;
using Zenject;

public sealed class MockScoreManager : BaseManager<MockScoreManager>
{
    [Inject]
    private DataManager _dataManager;

    private FluxCommonData _fluxCommonData;
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when this key is absent, and the code reads 0 as no pending
    /// level.
    /// </summary>
    private string playerPrefKey = "LEVEL_COMMIT";

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    protected override bool CanInitialize()
    {
        // InitializeManager reads flux data straight away, so the data manager has to be ready
        // before it runs.
        return (base.CanInitialize() && _dataManager.IsReady());
    }

    protected override System.Collections.IEnumerator InitializeManager()
    {
        _fluxCommonData = _dataManager.GetFluxData<FluxCommonData>("Common");
        // Applies any pending level already stored in PlayerPrefs at startup.
        Submit();
        SetManagerReady();
        yield break;
    }

    private void Sync()
    {
        _fluxCommonData = _dataManager.GetFluxData<FluxCommonData>("Common");
        int playerPrefLevel = PlayerPrefs.GetInt(playerPrefKey);
        // Only positive stored values replace Level, so an absent key (0) leaves the synced level
        // unchanged.
        if (playerPrefLevel > 0)
        {
            _fluxCommonData.Level = PlayerPrefs.GetInt(playerPrefKey);
        }

        _dataManager.SyncFluxData("Common", _fluxCommonData, false);
        // The key is removed after syncing so the same value is not applied again.
        PlayerPrefs.DeleteKey(playerPrefKey);
    }

    public int GetLevel()
    {
        if (_fluxCommonData != null)
        {
            return _fluxCommonData.Level;
        }

        return 0;
    }

    public void IncreaseAndCommitLevel()
    {
        if (_fluxCommonData == null)
        {
            return;
        }

        int playerPrefLevel = PlayerPrefs.GetInt(playerPrefKey);
        int fluxlevel = _fluxCommonData.Level;
        // Example: stored 5 and flux 3 give 6 in PlayerPrefs, while the flux Level stays 3 until
        // Submit runs.
        int maxLevel = Math.Max(playerPrefLevel, fluxlevel);
        maxLevel++;
        PlayerPrefs.SetInt(playerPrefKey, maxLevel);
    }
    
    public void Submit()
    {
        if (_fluxCommonData == null)
        {
            return;
        }

        int playerPrefLevel = PlayerPrefs.GetInt(playerPrefKey);
        int maxLevel = Math.Max(playerPrefLevel, _fluxCommonData.Level);
        PlayerPrefs.SetInt(playerPrefKey, maxLevel);
        // Example: stored 6 and flux 3 means 3 < 6, so Sync sets Level to 6. When the flux level
        // is equal or higher, the key is only deleted.
        if (_fluxCommonData.Level < maxLevel)
        {
            Sync();
        }
        else
        {
            PlayerPrefs.DeleteKey(playerPrefKey);
        }
        
    }

    public void ClearPlayerPrefData()
    {
        PlayerPrefs.DeleteKey(playerPrefKey);
    }
    
    public void SetLevelCheat(int levelToSet)
    {
        PlayerPrefs.SetInt(playerPrefKey, levelToSet);
        // Sync then re-reads the Common data and overwrites Level from the key only when
        // levelToSet is positive.
        _fluxCommonData.Level = levelToSet;
        Sync();
    }

    /* -- EVENT METHODS -- */

    public override void AddDelegate(ISubscriber subscriber)
    {
       
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
      
    }

}
