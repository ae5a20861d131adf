namespace cs
{
    /// <summary>
    /// The content server's reply envelope: its message; replies with data extend it.
    /// </summary>
    public class CommonResponse
    {
        public string message;
    }
}
