using System.Collections.Generic;

/// <summary>
/// The game's additions to the Flux LogManager.
/// </summary>
public static class LogManagerExtensions
{
    public static void SetTorrerenLogReasonCodes(Dictionary<int, string> codes)
    {
        LogManager.AddReasonCodes(codes);
    }
}
