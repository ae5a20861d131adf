using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Timers that outlive the game. Each entry is saved under its owner's name and a key with its
/// begin date and duration; once bound to its owner it calls the owner's ITimeRegister when the
/// server clock passes its end. After a restart the owner rebinds its saved entries.
/// </summary>
public class TimeManager : BaseManager<TimeManager> {

    private const string SaveKey = "TimeEntries";

    private readonly Dictionary<string, TimeEntryLog> _logs = new Dictionary<string, TimeEntryLog>();
    private readonly Dictionary<string, ITimeRegister> _registers = new Dictionary<string, ITimeRegister>();

    protected override bool IsUseAssetLoader {
        get { return false; }
    }

    protected override IEnumerator InitializeManager() {
        if (PlayerPrefs.HasKey(SaveKey)) {
            foreach (TimeEntryLog log in JsonConvert.DeserializeObject<List<TimeEntryLog>>(PlayerPrefs.GetString(SaveKey))) {
                _logs[GetId(log.owner, log.key)] = log;
            }
        }

        SetManagerReady();
        StartCoroutine(CheckEntries());
        yield break;
    }

    /// <summary>
    /// Starts (or restarts) an entry from now. A repeating entry starts over each time it ends.
    /// </summary>
    public void startTimeEntry(GameObject owner, string key, float durationSeconds, bool repeat) {
        _logs[GetId(owner.name, key)] = new TimeEntryLog {
            owner = owner.name,
            key = key,
            beginDate = Timestamp.GetServerDateTime(),
            durationSeconds = durationSeconds,
            repeat = repeat
        };
        Save();
        reboundTimeEntry(owner, key);
    }

    /// <summary>
    /// True while the entry is saved and bound to its owner.
    /// </summary>
    public bool activeEntryExists(GameObject owner, string key) {
        string id = GetId(owner.name, key);
        return _logs.ContainsKey(id) && _registers.ContainsKey(id);
    }

    /// <summary>
    /// True while the entry is saved, bound or not.
    /// </summary>
    public bool activeEntryLogExists(GameObject owner, string key) {
        return _logs.ContainsKey(GetId(owner.name, key));
    }

    public TimeEntryLog getActiveEntryLog(GameObject owner, string key) {
        TimeEntryLog log;
        _logs.TryGetValue(GetId(owner.name, key), out log);
        return log;
    }

    public void deleteTimeEntry(GameObject owner, string key) {
        _registers.Remove(GetId(owner.name, key));
        deleteTimeEntryLog(owner, key);
    }

    /// <summary>
    /// Forgets the saved entry; a binding left without its entry never fires.
    /// </summary>
    public void deleteTimeEntryLog(GameObject owner, string key) {
        _logs.Remove(GetId(owner.name, key));
        Save();
    }

    /// <summary>
    /// Binds a saved entry to the owner's ITimeRegister, so that it is called when the entry ends.
    /// </summary>
    public void reboundTimeEntry(GameObject owner, string key) {
        string id = GetId(owner.name, key);
        if (_logs.ContainsKey(id)) {
            _registers[id] = owner.GetComponent<ITimeRegister>();
        }
    }

    public void reboundAllTimeEntries(GameObject owner) {
        foreach (TimeEntryLog log in _logs.Values.Where(l => l.owner == owner.name).ToList()) {
            reboundTimeEntry(owner, log.key);
        }
    }

    /// <summary>
    /// Moves the entry (made if missing) to the given dates and binds it to the owner.
    /// </summary>
    public void updateAndReboundTimeEntry(GameObject owner, string key, DateTime endDate, DateTime beginDate) {
        string id = GetId(owner.name, key);
        TimeEntryLog log;
        if (!_logs.TryGetValue(id, out log)) {
            log = new TimeEntryLog {owner = owner.name, key = key};
            _logs[id] = log;
        }
        log.beginDate = beginDate;
        log.durationSeconds = (endDate - beginDate).TotalSeconds;
        Save();
        reboundTimeEntry(owner, key);
    }

    private IEnumerator CheckEntries() {
        while (true) {
            yield return null;

            DateTime now = Timestamp.GetServerDateTime();
            foreach (KeyValuePair<string, ITimeRegister> bound in _registers.ToList()) {
                TimeEntryLog log;
                // An owner that was destroyed loses its binding; its entry stays saved for a rebind.
                if (!_logs.TryGetValue(bound.Key, out log) || (bound.Value as UnityEngine.Object) == null) {
                    _registers.Remove(bound.Key);
                    continue;
                }

                double elapsed = (now - log.beginDate).TotalSeconds;
                if (elapsed < log.durationSeconds) {
                    continue;
                }

                int callTimes = 1;
                if (log.repeat) {
                    // Periods that passed while the game was closed are reported in one call.
                    callTimes = (int) (elapsed / log.durationSeconds);
                    log.beginDate = log.beginDate.AddSeconds(callTimes * log.durationSeconds);
                } else {
                    _logs.Remove(bound.Key);
                    _registers.Remove(bound.Key);
                }
                Save();

                bound.Value.onTimeFinish(log.key, callTimes);
            }
        }
    }

    private void Save() {
        PlayerPrefs.SetString(SaveKey, JsonConvert.SerializeObject(_logs.Values.ToList()));
    }

    private static string GetId(string owner, string key) {
        return owner + "/" + key;
    }
}
