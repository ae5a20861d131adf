/// <summary>
/// Cheat argument holding a text value for its Key.
/// </summary>
public class CheatArgumentString : CheatArgumentBase {

    public string Value;

}
