/// <summary>
/// Subclass of ReservableMapLocator with no added members, distinguished only by its type.
/// </summary>
public class ItemSitMapLocator : ReservableMapLocator
{
}
