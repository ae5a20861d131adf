/// <summary>
/// Subclass of ReservableMapLocator that adds no members, so it serves only as its own locator
/// type.
/// </summary>
public class IdleWalkMapLocator : ReservableMapLocator
{
}
