using UnityEngine;

namespace com.calnero.RateApp
{
    /// <summary>
    /// Counts the moments the rate-the-app prompt is timed by, per action, across starts.
    /// </summary>
    public class RateAppManager
    {
        private const string KeyPrefix = "RateApp.";

        public void TraceTriggerAction(string action)
        {
            PlayerPrefs.SetInt(KeyPrefix + action, GetTriggerCount(action) + 1);
        }

        public int GetTriggerCount(string action)
        {
            return PlayerPrefs.GetInt(KeyPrefix + action, 0);
        }
    }
}
