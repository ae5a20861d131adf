/// <summary>
/// Subclass of ReservableMapLocator with no added members, used only as its own type.
/// </summary>
public class ItemPreSitMapLocator : ReservableMapLocator
{
}
