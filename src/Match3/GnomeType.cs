namespace Match3
{
    /// <summary>
    /// The gnomes' shapes: squares wide by high, lying (H) or standing (V).
    /// </summary>
    public enum GnomeType
    {
        None,
        Gnome2x1H,
        Gnome2x1V,
        Gnome3x1H,
        Gnome3x1V,
        Gnome5x2H,
        Gnome5x2V
    }
}
