namespace FluxCore
{
    /// <summary>
    /// Small string helpers.
    /// </summary>
    public static class FluxUtils
    {
        public static string stringArrayToString(params string[] parts)
        {
            return string.Concat(parts);
        }
    }
}
