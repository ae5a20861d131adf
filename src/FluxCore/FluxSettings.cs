using UnityEngine;

namespace FluxCore
{
    /// <summary>
    /// Where the backend lives: read from Resources/FluxSettings unless ServerUrl is set in code first.
    /// </summary>
    public class FluxSettings : ScriptableObject
    {
        private static string _serverUrl;

        public string serverUrl;

        public static string ServerUrl
        {
            get { return _serverUrl ?? Resources.Load<FluxSettings>("FluxSettings").serverUrl; }
            set { _serverUrl = value; }
        }
    }
}
