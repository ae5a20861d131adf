/*
 * Keeps the player's data objects by key, stores them and the keys still to send in PlayerPrefs,
 * and syncs them with the backend through FluxManager. InitializeManager loads the local copy one
 * frame in, waits for sign-in, polls GET users/{uid}/data until it succeeds, merges the server's
 * data, marks itself ready and sends pending keys. _serverJson remembers the last JSON known to be
 * on the server per key so unchanged data is not sent again; _unsent holds keys still needing a
 * PUT, and _undecidedKeys holds conflicting keys back until DataSelectionFunction answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenject;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player's data objects by key. The local copy (PlayerPrefs) is loaded on the first frame; after
    /// sign-in the server copy is fetched and merged: keys changed locally and not yet sent win unless
    /// DataSelectionFunction picks the server's (those keys are not sent until it answers). Every change
    /// is stored locally and sent.
    /// </summary>
    public class DataManager : BaseManager<DataManager>
    {
        private const string LocalDataKey = "FluxData";
        private const string UnsentKeysKey = "FluxDataUnsent";

        /// <summary>
        /// Auto writes a $type for values whose runtime type differs from SerializableData, so the
        /// abstract base reads back as the right subclass; ReadAhead accepts $type anywhere in an
        /// object; Replace makes reading replace lists and dictionaries instead of appending to the
        /// defaults the data classes start with.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static event Action OnLocalReady;
        public static event Action<DataErrorType> OnDataError;

        /// <summary>
        /// Asked with (local, server) data when both changed; the callback gets true to keep the local data.
        /// </summary>
        public static Action<Dictionary<string, SerializableData>, Dictionary<string, SerializableData>, Action<bool>> DataSelectionFunction;

        [Inject] private FluxManager _fluxManager;
        [Inject] private ConnectionManager _connectionManager;

        /// <summary>
        /// When false, SendUnsent does nothing; changes still pile up in _unsent and are saved
        /// locally.
        /// </summary>
        public bool enableSendData = true;

        private Dictionary<string, SerializableData> _data = new Dictionary<string, SerializableData>();
        private HashSet<string> _unsent = new HashSet<string>();
        private readonly Dictionary<string, string> _serverJson = new Dictionary<string, string>();
        private readonly HashSet<string> _undecidedKeys = new HashSet<string>();

        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }

        protected override IEnumerator InitializeManager()
        {
            // Waits one frame before loading, so handlers subscribing to OnLocalReady during the
            // first frame are in place when it fires.
            yield return null;
            LoadLocal();
            yield return new WaitUntil(_fluxManager.IsReady);

            IRestResponse response;
            // An unreachable server (status 0) is retried quietly, since FluxManager already
            // reports the connection loss; any other refusal raises SERVER_ERROR on every attempt.
            while (!(response = _fluxManager.Request(Method.GET, DataPath())).IsSuccessful)
            {
                if (response.StatusCode != 0)
                {
                    OnDataError?.Invoke(DataErrorType.SERVER_ERROR);
                }

                yield return new WaitForSeconds(_connectionManager.ConnectionCheckPeriod);
            }

            // Expects the body to hold a "data" object whose properties are the data keys.
            Merge((JObject) JObject.Parse(response.Content)["data"]);
            SetManagerReady();
            // Sends keys changed before sign-in, and conflicts already kept local because no
            // DataSelectionFunction is set.
            SendUnsent();
        }

        public T GetFluxData<T>(string key) where T : SerializableData, new()
        {
            SerializableData data;
            // A missing key or one holding another type gets a fresh default object, stored so
            // later calls return the same instance; it is neither saved nor marked unsent until
            // SyncFluxData.
            if (!_data.TryGetValue(key, out data) || !(data is T))
            {
                data = new T();
                _data[key] = data;
            }

            return (T) data;
        }

        /// <summary>
        /// Stores data under key locally and sends it; unless forceSend, data equal to the server's copy
        /// is not sent again.
        /// </summary>
        public void SyncFluxData(string key, SerializableData data, bool forceSend)
        {
            _data[key] = data;
            string serverJson;
            // Compares JSON text with the server's last known copy; a key already pending stays
            // pending even when this data now matches.
            if (forceSend || !_serverJson.TryGetValue(key, out serverJson) || serverJson != ToJson(data))
            {
                _unsent.Add(key);
            }

            SaveLocal();
            // Before the manager is ready this returns at once, leaving the key pending for
            // InitializeManager to send.
            SendUnsent();
        }

        private void LoadLocal()
        {
            if (!PlayerPrefs.HasKey(LocalDataKey))
            {
                return;
            }

            _data = JsonConvert.DeserializeObject<Dictionary<string, SerializableData>>(PlayerPrefs.GetString(LocalDataKey), JsonSettings);
            // Missing unsent keys read as "[]", an empty set; OnLocalReady fires only when a local
            // copy exists.
            _unsent = JsonConvert.DeserializeObject<HashSet<string>>(PlayerPrefs.GetString(UnsentKeysKey, "[]"));
            OnLocalReady?.Invoke();
        }

        private void SaveLocal()
        {
            PlayerPrefs.SetString(LocalDataKey, JsonConvert.SerializeObject(_data, JsonSettings));
            PlayerPrefs.SetString(UnsentKeysKey, JsonConvert.SerializeObject(_unsent));
        }

        private void Merge(JObject server)
        {
            var localConflicts = new Dictionary<string, SerializableData>();
            var serverConflicts = new Dictionary<string, SerializableData>();
            foreach (var pair in server)
            {
                // Stored compact so it compares as text with ToJson output, which is also
                // unindented.
                _serverJson[pair.Key] = pair.Value.ToString(Formatting.None);
                SerializableData serverData = FromJson(_serverJson[pair.Key]);
                SerializableData localData;
                // Not pending here or not held locally: the server copy wins and nothing remains
                // to send.
                if (!_unsent.Contains(pair.Key) || !_data.TryGetValue(pair.Key, out localData))
                {
                    _data[pair.Key] = serverData;
                    _unsent.Remove(pair.Key);
                }
                else if (ToJson(localData) == _serverJson[pair.Key])
                {
                    // Pending but identical to the server's copy, so there is nothing to send.
                    _unsent.Remove(pair.Key);
                }
                else
                {
                    localConflicts[pair.Key] = localData;
                    serverConflicts[pair.Key] = serverData;
                }
            }

            SaveLocal();
            // Without a DataSelectionFunction the conflicting keys stay pending and SendUnsent
            // later overwrites the server with the local data; keys absent from the server are
            // left alone and sent likewise.
            if (localConflicts.Count > 0 && DataSelectionFunction != null)
            {
                // Held back from SendUnsent until the callback answers.
                _undecidedKeys.UnionWith(localConflicts.Keys);
                DataSelectionFunction(localConflicts, serverConflicts, keepLocal => ResolveConflict(keepLocal, serverConflicts));
            }
        }

        /// <summary>
        /// Taking the server's data fills the local objects in place, so references callers hold stay valid.
        /// </summary>
        private void ResolveConflict(bool keepLocal, Dictionary<string, SerializableData> serverConflicts)
        {
            LogManager.sendLogWarningEvent("Data conflict on " + string.Join(", ", serverConflicts.Keys) + ", kept " +
                                           (keepLocal ? "local" : "server") + " data", LogPriority.Medium, "DataManager",
                "ResolveConflict", null, 1);
            foreach (string key in serverConflicts.Keys)
            {
                _undecidedKeys.Remove(key);
                if (!keepLocal)
                {
                    // Fills the existing object; with Replace, its lists and dictionaries are
                    // swapped for the server's rather than extended.
                    JsonConvert.PopulateObject(_serverJson[key], _data[key], JsonSettings);
                    _unsent.Remove(key);
                }
            }

            SaveLocal();
            SendUnsent();
        }

        private void SendUnsent()
        {
            if (!enableSendData || !IsReady())
            {
                return;
            }

            // ToList snapshots the keys because the loop removes from _unsent.
            foreach (string key in _unsent.Except(_undecidedKeys).ToList())
            {
                string json = ToJson(_data[key]);
                IRestResponse response = _fluxManager.Request(Method.PUT, DataPath() + "/" + Uri.EscapeDataString(key), json);
                if (response.StatusCode == 0)
                {
                    // Server unreachable: stops, leaving this and later keys pending for the next
                    // SendUnsent.
                    return;
                }

                if (!response.IsSuccessful)
                {
                    OnDataError?.Invoke(DataErrorType.SERVER_ERROR);
                    // Refused: the key stays pending and is tried again on the next SendUnsent.
                    continue;
                }

                _serverJson[key] = json;
                _unsent.Remove(key);
                // Saved after each success so keys already sent are not sent again after a
                // restart.
                SaveLocal();
            }
        }

        private string DataPath()
        {
            // The uid is null before sign-in; callers here run only after the FluxManager is
            // ready.
            return "users/" + _fluxManager.GetFluxAppUID() + "/data";
        }

        private static string ToJson(SerializableData data)
        {
            // Declaring SerializableData as the type makes Auto write $type for every subclass,
            // which FromJson needs to rebuild it.
            return JsonConvert.SerializeObject(data, typeof(SerializableData), JsonSettings);
        }

        private static SerializableData FromJson(string json)
        {
            return JsonConvert.DeserializeObject<SerializableData>(json, JsonSettings);
        }
    }
}
