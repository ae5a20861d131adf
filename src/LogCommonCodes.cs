using System.Collections.Generic;

/// <summary>
/// Names of the reason codes that logs carry: those of the Flux services and those of the game.
/// </summary>
public static class LogCommonCodes
{
    public static readonly Dictionary<int, string> FluxReasonCodes = new Dictionary<int, string>
    {
        {0, "None"},
        {1, "DataConflict"}
    };

    public static readonly Dictionary<int, string> TorrerenReasonCodes = new Dictionary<int, string>
    {
        {0, "None"}
    };
}
