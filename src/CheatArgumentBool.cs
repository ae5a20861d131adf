/// <summary>
/// Boolean cheat argument holding the current on/off value for its Key.
/// </summary>
public class CheatArgumentBool : CheatArgumentBase {

    public bool Value;

}
