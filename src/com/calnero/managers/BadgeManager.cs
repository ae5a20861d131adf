using System.Collections.Generic;
using System.Linq;
using FluxCore;
using UnityEngine;

namespace com.calnero.managers
{
    /// <summary>
    /// The new-content badges of the UI by key (e.g. "taskpopup.contacts"), kept across runs.
    /// </summary>
    public class BadgeManager : SingletonComponent<BadgeManager>
    {
        private const string BadgesKey = "Badges";

        private readonly HashSet<string> _badges = new HashSet<string>();

        protected override void Awake()
        {
            base.Awake();
            _badges.UnionWith(PlayerPrefs.GetString(BadgesKey, "").Split(',').Where(b => b != ""));
        }

        public void AddBadge(string key)
        {
            if (_badges.Add(key))
                PlayerPrefs.SetString(BadgesKey, string.Join(",", _badges));
        }
    }
}
