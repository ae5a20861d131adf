using System;

/// <summary>
/// The saved form of a TimeManager entry: whose it is, when it began and how long it runs.
/// </summary>
[Serializable]
public class TimeEntryLog {

    public string owner;
    public string key;
    public DateTime beginDate;
    public double durationSeconds;
    public bool repeat;
}
