namespace FluxCore
{
    /// <summary>
    /// How urgent a log sent to the backend is.
    /// </summary>
    public enum LogPriority
    {
        Low,
        Normal,
        Medium,
        High,
        Critical
    }
}
