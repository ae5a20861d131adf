using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// Signs the player in with the backend: a device without a stored app uid gets a new user, any
    /// other signs in with its uid. Until the backend answers it retries every connection check period.
    /// The other Flux services talk to the backend through Request.
    /// </summary>
    public class FluxManager : BaseManager<FluxManager>
    {
        private const string LocalAppUidKey = "FluxAppUserID";

        [Inject] private ConnectionManager _connectionManager;

        public RestClient client;
        public bool BrandNewUser { get; private set; }
        public event Action<string> OnFluxAppuidConflict;

        private string _appUid;
        private Dictionary<string, string> _settings = new Dictionary<string, string>();

        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }

        protected override IEnumerator InitializeManager()
        {
            client = new RestClient(FluxSettings.ServerUrl);
            Timestamp.SetServerDateTime(null);
            BrandNewUser = !HasLocalAPPUID();
            string resource = BrandNewUser ? "users" : "users/" + GetLocalAPPUID() + "/signin";

            IRestResponse response;
            // A network answer comes on a later frame, when the listeners of the first frame have started.
            yield return null;
            while (!(response = Request(Method.POST, resource)).IsSuccessful)
            {
                yield return new WaitForSeconds(_connectionManager.ConnectionCheckPeriod);
            }

            JObject answer = JObject.Parse(response.Content);
            _appUid = (string) answer["uid"];
            _settings = answer["settings"].ToObject<Dictionary<string, string>>();
            Timestamp.SetServerDateTime(DateTimeOffset.FromUnixTimeMilliseconds((long) answer["serverTime"]).UtcDateTime);

            if (BrandNewUser)
            {
                PlayerPrefs.SetString(LocalAppUidKey, _appUid);
            }
            else if (_appUid != GetLocalAPPUID())
            {
                OnFluxAppuidConflict?.Invoke(_appUid);
            }

            Debug.Log("Flux signed in as " + _appUid + (BrandNewUser ? " (new user)" : ""));
            SetManagerReady();
        }

        /// <summary>
        /// The uid the backend signed in; null before sign-in.
        /// </summary>
        public string GetFluxAppUID()
        {
            return _appUid;
        }

        public string GetLocalAPPUID()
        {
            return PlayerPrefs.GetString(LocalAppUidKey, null);
        }

        public bool HasLocalAPPUID()
        {
            return PlayerPrefs.HasKey(LocalAppUidKey);
        }

        /// <summary>
        /// A setting the backend served at sign-in, or defaultValue when it has none.
        /// </summary>
        public string getSettings(string key, string defaultValue)
        {
            string value;
            return _settings.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Sends one request to the backend with body as JSON (a string is sent as it is). An unreachable
        /// backend counts as a connection loss.
        /// </summary>
        public IRestResponse Request(Method method, string resource, object body = null)
        {
            var request = new RestRequest(resource, method);
            if (body != null)
            {
                request.AddParameter("application/json", body as string ?? JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            }

            IRestResponse response = client.Execute(request);
            if (response.StatusCode == 0)
            {
                ServerStatusHandler.NotifyConnectionLoss();
            }

            return response;
        }
    }
}
