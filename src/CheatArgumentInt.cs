/// <summary>
/// Cheat argument holding a nullable int, which is null when no value is set.
/// </summary>
public class CheatArgumentInt : CheatArgumentBase {

    public int? Value;

}
