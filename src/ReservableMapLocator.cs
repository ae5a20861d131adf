/// <summary>
/// A spot that one character at a time can hold.
/// </summary>
public class ReservableMapLocator : MapLocator
{
    private CharacterControl _owner;

    public bool IsReserved()
    {
        return _owner != null;
    }

    public void Reserve(CharacterControl character)
    {
        _owner = character;
    }

    /// <summary>
    /// Only the holder frees the spot.
    /// </summary>
    public void Release(CharacterControl character)
    {
        if (_owner == character)
        {
            _owner = null;
        }
    }
}
