/*
 * Builds each log as a dictionary of common fields, appends it to an in-memory queue and tries to
 * post the whole queue in one request. Posting waits until the Flux manager is ready, while the
 * manager itself reports ready at once and flushes after sign-in whatever queued meanwhile. A
 * failed request leaves the queue intact. Reason names come from a static table that callers
 * extend, and an optional static handler adds shared extra fields to every log.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

/// <summary>
/// Sends the game's logs (actions, states, errors, warnings) to the backend and prints them. Logs wait
/// in a queue until the player is signed in and while the backend cannot be reached.
/// </summary>
public class LogManager : BaseManager<LogManager>
{
    /// <summary>
    /// Static, so every instance reads the same table; a later entry with the same code replaces
    /// the earlier name.
    /// </summary>
    private static readonly Dictionary<int, string> ReasonCodes = new Dictionary<int, string>();
    private static LogExtraHandler _extraHandler;

    [Inject] private FluxManager _fluxManager;

    private readonly List<Dictionary<string, object>> _pending = new List<Dictionary<string, object>>();

    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    protected override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield return new WaitUntil(_fluxManager.IsReady);
        Flush();
    }

    public static void SetFluxLogReasonCodes(Dictionary<int, string> codes)
    {
        // Flux codes and game codes share one table, so a game code equal to a Flux code, such as
        // 0, overwrites its name.
        AddReasonCodes(codes);
    }

    public static void AddReasonCodes(Dictionary<int, string> codes)
    {
        foreach (var pair in codes)
        {
            ReasonCodes[pair.Key] = pair.Value;
        }
    }

    public static void setExtraHandler(LogExtraHandler handler)
    {
        _extraHandler = handler;
    }

    public void logAction(int actionId, int value, Dictionary<string, object> extra = null, string target = null,
        int reasonCode = 0, string message = "", LogPriority priority = LogPriority.Normal)
    {
        // Extra is printed before the common fields are added, so the console line shows only the
        // caller's entries.
        Debug.Log("log action " + actionId + " " + value + " " + JsonConvert.SerializeObject(extra));
        Send(NewLog("action", priority, reasonCode, message, extra, actionId, value, target));
    }

    public void logState(int stateId)
    {
        Debug.Log("log state " + stateId);
        // State logs put the state id in the id field, with value zero and no target.
        Send(NewLog("state", LogPriority.Normal, 0, "", null, stateId));
    }

    public static void sendLogErrorEvent(string message, LogPriority priority = LogPriority.High, string className = null,
        string methodName = null, Dictionary<string, object> extra = null, int reasonCode = 0)
    {
        Debug.LogError("log error " + message);
        SendEvent("error", message, priority, className, methodName, extra, reasonCode);
    }

    public static void sendLogWarningEvent(string message, LogPriority priority = LogPriority.Medium, string className = null,
        string methodName = null, Dictionary<string, object> extra = null, int reasonCode = 0)
    {
        Debug.LogWarning("log warning " + message);
        SendEvent("warning", message, priority, className, methodName, extra, reasonCode);
    }

    private static void SendEvent(string type, string message, LogPriority priority, string className, string methodName,
        Dictionary<string, object> extra, int reasonCode)
    {
        // Static callers can run before the manager exists; their event is then dropped, though
        // the caller's console line was already printed.
        if (Instance == null)
        {
            return;
        }

        Dictionary<string, object> log = Instance.NewLog(type, priority, reasonCode, message, extra);
        log["class"] = className;
        log["method"] = methodName;
        Instance.Send(log);
    }

    private Dictionary<string, object> NewLog(string type, LogPriority priority, int reasonCode, string message,
        Dictionary<string, object> extra, int id = 0, int value = 0, string target = null)
    {
        // The caller's dictionary is copied so the common fields never change it; a null extra
        // becomes an empty one.
        var allExtra = extra == null ? new Dictionary<string, object>() : new Dictionary<string, object>(extra);
        if (_extraHandler != null)
        {
            _extraHandler.AddCommonExtra(allExtra);
        }

        // An unknown reason code gives a null reason name instead of failing.
        string reason;
        return new Dictionary<string, object>
        {
            {"type", type},
            {"id", id},
            {"value", value},
            {"target", target},
            {"message", message},
            {"priority", priority.ToString()},
            {"reasonCode", reasonCode},
            {"reason", ReasonCodes.TryGetValue(reasonCode, out reason) ? reason : null},
            {"time", Global.GetCurrentUnixTimestamp()},
            {"extra", allExtra}
        };
    }

    private void Send(Dictionary<string, object> log)
    {
        _pending.Add(log);
        Flush();
    }

    /// <summary>
    /// Posts every queued log in one request once the player is signed in; kept for later when the
    /// backend does not take them.
    /// </summary>
    private void Flush()
    {
        if (_pending.Count == 0 || !_fluxManager.IsReady())
        {
            return;
        }

        // The queue list itself goes into the body, so each request carries every log still
        // waiting; after a failure the next send posts the old logs again together with the new
        // one, and the batch keeps growing until a post succeeds.
        var body = new Dictionary<string, object> {{"uid", _fluxManager.GetFluxAppUID()}, {"logs", _pending}};
        if (_fluxManager.Request(Method.POST, "logs", body).IsSuccessful)
        {
            _pending.Clear();
        }
    }
}
