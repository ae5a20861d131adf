/// <summary>
/// Cheat argument holding a nullable float, which is null when no value is set.
/// </summary>
public class CheatArgumentFloat : CheatArgumentBase {

    public float? Value;

}
