using UnityEngine;

namespace FluxCore
{
    /// <summary>
    /// Where the backend lives: read from Resources/FluxSettings unless ServerUrl is set in code first;
    /// likewise where the content server the editor helpers name is reached.
    /// </summary>
    public class FluxSettings : ScriptableObject
    {
        private const string ContentServerAddress = "https://content-beta.example";

        private static string _serverUrl;
        private static string _contentServerUrl;

        public string serverUrl;
        public string contentServerUrl;

        public static string ContentServerUrl
        {
            get { return _contentServerUrl ?? Resources.Load<FluxSettings>("FluxSettings").contentServerUrl; }
            set { _contentServerUrl = value; }
        }

        /// <summary>
        /// The address a client of baseUrl talks to: the content server's address goes where the
        /// setting points.
        /// </summary>
        public static string Resolve(string baseUrl)
        {
            string content = ContentServerUrl;
            return !string.IsNullOrEmpty(content) && baseUrl.StartsWith(ContentServerAddress)
                ? content.TrimEnd('/') + baseUrl.Substring(ContentServerAddress.Length)
                : baseUrl;
        }

        public static string ServerUrl
        {
            get { return _serverUrl ?? Resources.Load<FluxSettings>("FluxSettings").serverUrl; }
            set { _serverUrl = value; }
        }
    }
}
