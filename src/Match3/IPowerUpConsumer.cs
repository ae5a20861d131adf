namespace Match3
{
    /// <summary>
    /// Fires one kind of power-up and its combos.
    /// </summary>
    public interface IPowerUpConsumer
    {
        void Clear();
    }
}
