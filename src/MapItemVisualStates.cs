/// <summary>
/// Whether an item's visual is shown on the map.
/// </summary>
public enum MapItemVisualStates
{
    Hidden,
    Visible
}
