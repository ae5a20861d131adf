namespace com.calnero.managers
{
    /// <summary>
    /// Something a manager keeps told of its changes.
    /// </summary>
    public interface ISubscriber
    {
    }
}
