/// <summary>
/// What a SetItemVisualState command changes on an item.
/// </summary>
public enum VisualCommandTypes
{
    SetSkin
}
