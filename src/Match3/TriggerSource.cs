namespace Match3
{
    /// <summary>
    /// What hits a square: a match on it, a power-up merged on it, a match or a destroyed drop next to
    /// it, a power-up's blast, an explosion, or the hammer.
    /// </summary>
    public enum TriggerSource
    {
        Match,
        Merge,
        Neighbor,
        DropDestroy,
        PowerUp,
        Explosion,
        Hammer
    }
}
