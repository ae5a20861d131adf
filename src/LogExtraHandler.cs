using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds the fields every log carries: app version, platform and seconds since start.
/// </summary>
public class LogExtraHandler
{
    public virtual void AddCommonExtra(Dictionary<string, object> extra)
    {
        extra["appVersion"] = Application.version;
        extra["platform"] = Application.platform.ToString();
        extra["sessionTime"] = Time.realtimeSinceStartup;
    }
}
